// Stand-in for Unity's CanvasGroup: alpha and interaction switches of a UI subtree.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public override string Describe() => alpha < 1f ? $"alpha {alpha:0.##}" : null;
    }
}
