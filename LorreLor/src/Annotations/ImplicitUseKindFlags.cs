using System;

namespace LorreLor.Annotations
{
	/// <summary>
	/// Bit flags; values combine with bitwise OR.
	/// </summary>
	[Flags]
	public enum ImplicitUseKindFlags
	{
		/// <summary>
		/// Access, Assign and InstantiatedWithFixedConstructorSignature combined: 1 | 2 | 4 = 7.
		/// </summary>
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
		/// <summary>
		/// Only entity marked with attribute considered used.
		/// </summary>
		Access = 1,
		/// <summary>
		/// Indicates implicit assignment or usage of the task member.
		/// </summary>
		Assign = 2,
		/// <summary>
		/// Indicates implicit instantiation of a type with fixed constructor signature.
		/// That means any unused constructor parameters won't be reported as such.
		/// </summary>
		InstantiatedWithFixedConstructorSignature = 4,
		/// <summary>
		/// Indicates implicit instantiation of a type.
		/// </summary>
		InstantiatedNoFixedConstructorSignature = 8
	}
}
