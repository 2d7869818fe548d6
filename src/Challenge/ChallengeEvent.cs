using System;
using System.Runtime.Serialization;

namespace Seven.Challenge
{
    /// <summary>
    /// One workout of a challenge: a finished session with its circuits, or an outside workout
    /// with none.
    /// </summary>
    [DataContract]
    public class ChallengeEvent
    {
        [DataMember]
        public EventType Type { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public int CircuitsCount { get; set; }

        public bool IsChallenge { get { return Type == EventType.Workout; } }
    }
}
