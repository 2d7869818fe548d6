/*
 * Chart data point deriving from the toolkit's DataPoint that pairs a key of type T with a value
 * of type TK, both set by the constructor and writable afterwards.
 */
#region Using Directives

using WinRTXamlToolkit.Controls.DataVisualization.Charting;

#endregion

namespace Seven.Model.Charting {
    public class DataPoint<T, TK> : WinRTXamlToolkit.Controls.DataVisualization.Charting.DataPoint {
        #region Constructors

        public DataPoint(T key, TK value){
            Key = key;
            Value = value;
        }

        #endregion

        #region Public Properties

        public T Key { get; set; }

        public TK Value { get; set; }

        #endregion
    }
}
