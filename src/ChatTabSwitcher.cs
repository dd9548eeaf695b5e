/*
 * A TabSwitcher subtype that adds nothing and keeps all base behaviour.
 */
using DG.Tweening;
using UnityEngine;

public class ChatTabSwitcher : TabSwitcher
{
}
