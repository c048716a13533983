/*
 * Attribute holding one string, set once in the constructor and then read only through Value.
 */
using System;

namespace SolvaTix
{
    public class StringValue : System.Attribute
    {
        private string _value;

        public StringValue(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
