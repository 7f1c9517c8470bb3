/*
 * Wraps a value and shows it as the localized resource string whose key is the value's ToString
 * text; the static ToString does the same lookup for a bare object.
 */
using System.Text;

namespace SyvaTo.Manager.User
{
    public class CItem
    {
        private object _value;

        public object Value
            {
            get { return _value; }
            private set { _value = value; }
            }

        public CItem (object o)
	      {
              this.Value = o;
          }
        
        public override string ToString()
        {
            return Resource1.ResourceManager.GetString(Value.ToString(), Resource1.Culture);
        }

        public static string ToString(object o) 
        {
            return Resource1.ResourceManager.GetString(o.ToString(), Resource1.Culture);
        }


    }
}
