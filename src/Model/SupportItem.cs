/*
 * A question-and-answer pair whose ToString formats both fields into one line.
 */
using System;

namespace Seven.Model
{
    public class SupportItem
    {
        public String Question { get; set; }
        public String Answer { get; set; }

        public override string ToString()
        {
            return String.Format("Question: {0}, Answer: {1}", Question, Answer);
        }
    }
}
