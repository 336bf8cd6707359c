/*
 * Holds the object produced by a three-way merge together with the outcome for each property, and
 * answers whether the merged result must be written back. The answer is either worked out from
 * those outcomes or fixed by the caller through the second constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace LorreLor.DisconnectedSystem.Synchronization.MergeEngine
{
    public class MergeReturnValue<T>
    {
        private readonly List<PropertyMergeResult> _propertyResultList;

        #region Properties

        /// <summary>
        /// Null when the object is built from a property list, in which case IsUpdatedNeeded works
        /// out the answer; it is set only by the constructor that takes the flag.
        /// </summary>
        private bool? UserConfiguredUpdateNeeded { get; set; }

        public T ResultingObject { get; }

        public List<PropertyMergeResult> PropertyResultList
        {
            get { return _propertyResultList; }
        }

        #endregion

        public MergeReturnValue(T resultingObject, List<PropertyMergeResult> propertyResultList)
        {
            _propertyResultList = propertyResultList;
            ResultingObject = resultingObject;
        }

        public MergeReturnValue(T resultingObject, bool updatedNeeded)
        {
            UserConfiguredUpdateNeeded = updatedNeeded;
            ResultingObject = resultingObject;
            _propertyResultList = new List<PropertyMergeResult>();
        }

        public bool IsUpdatedNeeded()
        {
            // Only client-side changes and conflicts count. For example, a list whose results are
            // all NoConflictBhasChanged or NoConflictNoChanges yields false.
            if (UserConfiguredUpdateNeeded.HasValue == false)
            {
                return
                    _propertyResultList.Any(find => find.MergeResult == MergeResult.ConflictAndBhasChanged ||
                                                    find.MergeResult == MergeResult.NoConflictAhasChanged);
            }
            else
            {
                return UserConfiguredUpdateNeeded.Value;
            }
        }
    }
}
