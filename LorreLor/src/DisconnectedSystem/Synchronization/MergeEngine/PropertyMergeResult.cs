/*
 * Records how one property was merged: its name, the chosen outcome, the value written to the
 * result, and the three inputs. ValueA comes from the client, ValueB from the server and ValueC
 * from the base.
 */
namespace LorreLor.DisconnectedSystem.Synchronization.MergeEngine
{
    public class PropertyMergeResult
    {
        public string PropertyName { get; set; }
        public MergeResult MergeResult { get; set; }
        public object ResultingValue { get; set; }
        public object ValueA { get; set; }
        public object ValueB { get; set; }
        public object ValueC { get; set; }

        public PropertyMergeResult(string propertyName, MergeResult mergeResult, object resultingValue,
                                   object valueFromClient, object valueFromServer, object valueFromBase)
        {
            PropertyName = propertyName;
            MergeResult = mergeResult;
            ResultingValue = resultingValue;
            ValueA = valueFromClient;
            ValueB = valueFromServer;
            ValueC = valueFromBase;
        }
    }
}
