// Stand-in for SimpleJSON's JSONArray (legacy wiki API): a JSON array; writing past the end appends.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> _items = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= _items.Count)
                {
                    return new JSONLazyCreator(this, null);
                }
                return _items[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= _items.Count)
                {
                    Add(value);
                }
                else
                {
                    _items[aIndex] = value ?? JSONData.Null();
                }
            }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (JSONNode item in _items.ToArray())
                {
                    yield return item;
                }
            }
        }

        public override void Add(JSONNode aItem)
        {
            // A null item is stored here as a null leaf, while the legacy library keeps the null
            // reference itself in the list.
            _items.Add(aItem ?? JSONData.Null());
        }

        internal override void Write(StringBuilder builder, string prefix)
        {
            if (_items.Count == 0)
            {
                builder.Append("[]");
                return;
            }
            string inner = prefix == null ? null : prefix + Indent;
            builder.Append('[');
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }
                if (inner != null)
                {
                    builder.Append('\n').Append(inner);
                }
                _items[i].Write(builder, inner);
            }
            if (prefix != null)
            {
                builder.Append('\n').Append(prefix);
            }
            builder.Append(']');
        }
    }
}
