using System;

namespace LorreLor.Annotations
{
	/// <summary>
	/// Bit flags; WithMembers is 1 | 2 = 3.
	/// </summary>
	[Flags]
	public enum ImplicitUseTargetFlags
	{
		/// <summary>
		/// Same as Itself, value 1.
		/// </summary>
		Default = Itself,
		Itself = 1,
		/// <summary>
		/// Members of entity marked with attribute are considered used.
		/// </summary>
		Members = 2,
		/// <summary>
		/// Entity marked with attribute and all its members considered used.
		/// </summary>
		WithMembers = Itself | Members
	}
}
