// Stand-in for Unity's SerializeField: marks a private field as serialized (copied by Instantiate, filled by scenes and assets).
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
