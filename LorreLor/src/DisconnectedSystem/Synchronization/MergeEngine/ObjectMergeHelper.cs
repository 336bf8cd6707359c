/*
 * Merges three instances of the same type property by property: the client copy A, the server copy
 * B and the common base C. Each property of A is matched by name on B, on C and on a freshly
 * created result object. Its three values are handed to ThreeWayMergeAlgorithm, and the returned
 * MergeResult selects which value is written into the result. The outcome for every merged
 * property is collected into a list, which MergeReturnValue later inspects to decide whether an
 * update is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorreLor.DisconnectedSystem.Synchronization.MergeEngine
{
    public class ObjectMergeHelper
    {
        #region Attributes

        private readonly ThreeWayMergeAlgorithm _mergeAlgorithm;

        #endregion

        #region Constructor

        public ObjectMergeHelper()
        {
            _mergeAlgorithm = new ThreeWayMergeAlgorithm();
        }
        #endregion

        #region Functions

        /// <summary>
        /// Performs the actual ThreeWayMerge operation for all properties of the given objects
        /// </summary>
        /// <param name="aFromClient">Local current observation</param>
        /// <param name="bFromServer">Observation from server</param>
        /// <param name="cAsBase">Local base observation</param>
        /// <exception cref="ArgumentNullException"></exception>
        public MergeReturnValue<T> PerformThreeWayMerge<T>(T aFromClient, T bFromServer, T cAsBase, string[] propertyIgnoreList = null)
        {
            // All three inputs must be non-null, but property values inside them may still be
            // null.
            if (aFromClient == null || bFromServer == null || cAsBase == null)
            {
                throw new ArgumentNullException("Merge cannot be performed against a null object reference");
            }

            // T needs a public parameterless constructor. The result starts with default property
            // values, and the loop below then overwrites every property that A exposes.
            T returnObject = (T)Activator.CreateInstance(typeof(T));
            List<PropertyMergeResult> propertyResultList = new List<PropertyMergeResult>();

            foreach (System.ComponentModel.PropertyDescriptor propertyFromClient in System.ComponentModel.TypeDescriptor.GetProperties(aFromClient))
            {
                // ExtractProperty throws if B, C or the result lacks a property with exactly this
                // case-sensitive name.
                var propertyFromServer = ExtractProperty(bFromServer, propertyFromClient.Name);
                var propertyFromBase = ExtractProperty(cAsBase, propertyFromClient.Name);
                var propertyToReturn = ExtractProperty(returnObject, propertyFromClient.Name);

                var aValue = ExtractValueFromProperty(aFromClient, propertyFromClient);
                var bValue = ExtractValueFromProperty(bFromServer, propertyFromServer);
                var cValue = ExtractValueFromProperty(cAsBase, propertyFromBase);
                bool propertyShouldBeIgnored = false;

                if (propertyIgnoreList != null)
                {
                    // Matching against the ignore list is case-insensitive. An ignored property
                    // simply takes the server value and gets no PropertyMergeResult, so it never
                    // affects IsUpdatedNeeded.
                    if(propertyIgnoreList.Any(find => find.ToLower() == propertyFromClient.Name.ToLower()))
                    {
                        propertyToReturn.SetValue(returnObject, bValue);
                        propertyShouldBeIgnored = true;
                    }
                }

                if (propertyShouldBeIgnored==false)
                {
                    var retValueThisProperty = _mergeAlgorithm.PerformThreeWayMerge(aValue, bValue, cValue);
                    // ContinueProcessing, returned for types the algorithm does not handle, takes
                    // the server value as well.
                    object retValueToUse = null;

                    // Only NoConflictAhasChanged keeps the client value; every other listed
                    // outcome, including a conflict, takes the server value. Example: A="x",
                    // B="z", C="y" is a conflict, so the result gets "z" and the entry is recorded
                    // as ConflictAndBhasChanged.
                    switch (retValueThisProperty)
                    {
                        case MergeResult.NoConflictAhasChanged:
                            retValueToUse = aValue;
                            break;

                        case MergeResult.NoConflictNoChanges:
                            retValueToUse = bValue;
                            break;
                        case MergeResult.NoConflictBhasChanged:
                            retValueToUse = bValue;
                            break;
                        case MergeResult.NoConflictAandBhasChangedAndAreSame:
                            retValueToUse = bValue;
                            break;
                        case MergeResult.ConflictAndBhasChanged:
                        case MergeResult.ContinueProcessing:
                            retValueToUse = bValue;
                            break;
                    }

                    propertyToReturn.SetValue(returnObject, retValueToUse);
                    propertyResultList.Add(new PropertyMergeResult(propertyFromClient.Name, retValueThisProperty, retValueToUse, aValue, bValue, cValue));
                }
            }

            return new MergeReturnValue<T>(returnObject, propertyResultList);
        }

        private static object ExtractValueFromProperty<T>(T sourceObject, System.ComponentModel.PropertyDescriptor property)
        {
            return property.GetValue(sourceObject);
        }

        /// <summary>
        /// Reads the descriptor collection of the given instance on every call and picks the first
        /// property whose name matches exactly.
        /// </summary>
        private System.ComponentModel.PropertyDescriptor ExtractProperty<T>(T objectToMerge, string propertyName)
        {
            return System.ComponentModel.TypeDescriptor.GetProperties(objectToMerge).Cast<System.ComponentModel.PropertyDescriptor>().ToList().
                First(find => find.Name.Equals(propertyName));
        }
        #endregion
    }
}
