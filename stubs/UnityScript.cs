// Stand-in of the Unity engine's UnityScript runtime library: the JavaScript-style Array that scripts
// converted from UnityScript call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public Array() { }
        public Array(params object[] items) { this.items.AddRange(items); }

        public void Add(object value) { items.Add(value); }

        // Setting the length grows the array with nulls or cuts it.
        public int length
        {
            get { return items.Count; }
            set
            {
                if (value < items.Count) items.RemoveRange(value, items.Count - value);
                while (items.Count < value) items.Add(null);
            }
        }

        public object this[int index]
        {
            get { return items[index]; }
            set
            {
                if (index >= items.Count) length = index + 1;
                items[index] = value;
            }
        }

        public void RemoveAt(int index) { items.RemoveAt(index); }

        // A typed copy: an element of another type fails as a cast does.
        public System.Array ToBuiltin(Type type)
        {
            var result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
            return result;
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}
