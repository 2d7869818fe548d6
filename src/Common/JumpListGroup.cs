/*
 * A list of objects with an attached Key; GetEnumerator hides the base one and returns it as
 * IEnumerator<object>.
 */
using System.Collections.Generic;

namespace Seven.Common
{
    public class JumpListGroup<T> : List<object>
    {
        public object Key
        {
            get; set;
        }

        public new System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            return base.GetEnumerator();
        }
    }
}
