/*
 * Lists alerted strategy IDs, with totals of positions evaluated and evaluation time.
 */
using System;
using System.Collections.ObjectModel;

namespace Common
{
    [Serializable]
    public class AlertSummaryCollection : Collection<string>
    {
        public int PositionsEvaluated { get; set; }
        public TimeSpan EvaluationTime { get; set; }
    }
}
