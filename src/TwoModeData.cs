using System.Collections.Generic;

namespace BL3675
{
    /// <summary>
    /// One parsed frame, handed to MainWindow through DataPrase.praseEvent.
    /// For RealTimeTemp, Max, Min and Avg carry temperature, humidity and dew point.
    /// </summary>
    public class TwoModeData
    {
        public DataEnum Type { get; set; }

        public bool IsFe { get; set; }

        public int Group { get; set; }

        public int Number { get; set; }

        public double Max { get; set; }

        public double Min { get; set; }

        public double Avg { get; set; }

        public double Std { get; set; }

        /// <summary>
        /// The single readings of a stored group or SSPC area.
        /// </summary>
        public List<double> SS { get; set; } = new List<double>();
    }
}
