// Stand-in for SimpleJSON's JSONClass (legacy wiki API): a JSON object keeping its keys in insertion order.
using System;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONClass : JSONNode
    {
        private readonly List<string> _keys = new List<string>();
        private readonly Dictionary<string, JSONNode> _values = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode value;
                if (aKey != null && _values.TryGetValue(aKey, out value))
                {
                    return value;
                }
                return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (aKey == null)
                {
                    Add(value);
                    return;
                }
                if (!_values.ContainsKey(aKey))
                {
                    _keys.Add(aKey);
                }
                // A null value is stored here as a null leaf; the legacy library stores the null
                // reference.
                _values[aKey] = value ?? JSONData.Null();
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // An out-of-range index gives a detached node that equals null here, whereas the
                // legacy library returns null itself.
                if (aIndex < 0 || aIndex >= _keys.Count)
                {
                    return new JSONLazyCreator(null, null);
                }
                return _values[_keys[aIndex]];
            }
            set
            {
                if (aIndex >= 0 && aIndex < _keys.Count)
                {
                    _values[_keys[aIndex]] = value ?? JSONData.Null();
                }
            }
        }

        public override int Count
        {
            get { return _keys.Count; }
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (string key in _keys.ToArray())
                {
                    yield return _values[key];
                }
            }
        }

        // An item added without a key gets a generated unique one.
        public override void Add(JSONNode aItem)
        {
            this[Guid.NewGuid().ToString()] = aItem;
        }

        internal override void Write(StringBuilder builder, string prefix)
        {
            if (_keys.Count == 0)
            {
                builder.Append("{}");
                return;
            }
            string inner = prefix == null ? null : prefix + Indent;
            builder.Append('{');
            for (int i = 0; i < _keys.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }
                if (inner != null)
                {
                    builder.Append('\n').Append(inner);
                }
                WriteString(builder, _keys[i]);
                builder.Append(inner == null ? ":" : " : ");
                _values[_keys[i]].Write(builder, inner);
            }
            if (prefix != null)
            {
                builder.Append('\n').Append(prefix);
            }
            builder.Append('}');
        }
    }
}
