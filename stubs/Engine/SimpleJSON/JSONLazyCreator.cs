// Stand-in for SimpleJSON's lazy creator (legacy wiki API): what a missing key or index reads as; writing into it attaches a new object or array to its parent.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    internal sealed class JSONLazyCreator : JSONNode
    {
        private readonly JSONNode _parent;
        private readonly string _key;
        private JSONNode _node;

        // A null key appends to the parent; a null parent makes a detached node whose writes go nowhere.
        internal JSONLazyCreator(JSONNode parent, string key)
        {
            _parent = parent;
            _key = key;
        }

        public override JSONNode this[string aKey]
        {
            get { return !(_node is null) ? _node[aKey] : new JSONLazyCreator(this, aKey); }
            set { Attach(new JSONClass())[aKey] = value; }
        }

        public override JSONNode this[int aIndex]
        {
            get { return !(_node is null) ? _node[aIndex] : new JSONLazyCreator(this, null); }
            set { Attach(new JSONArray())[aIndex] = value; }
        }

        public override string Value
        {
            get { return !(_node is null) ? _node.Value : string.Empty; }
        }

        public override int Count
        {
            get { return !(_node is null) ? _node.Count : 0; }
        }

        public override IEnumerable<JSONNode> Children
        {
            get { return !(_node is null) ? _node.Children : new JSONNode[0]; }
        }

        internal override bool IsNullLike
        {
            get { return _node is null || _node.IsNullLike; }
        }

        public override void Add(JSONNode aItem)
        {
            Attach(new JSONArray()).Add(aItem);
        }

        internal override void Write(StringBuilder builder, string prefix)
        {
            if (!(_node is null))
            {
                _node.Write(builder, prefix);
            }
            else
            {
                builder.Append("null");
            }
        }

        private JSONNode Attach(JSONNode created)
        {
            if (!(_node is null))
            {
                return _node;
            }
            _node = created;
            if (!(_parent is null))
            {
                if (_key != null)
                {
                    _parent[_key] = created;
                }
                else
                {
                    _parent.Add(created);
                }
            }
            return _node;
        }
    }
}
