/*
 * One receiver choice: a shown name plus the Receiver value ChatDestinations reads.
 */
using TMPro;
using UnityEngine;

public class ChatRadioItem : MonoBehaviour
{
    public TextMeshProUGUI NameTextMesh;
    public int Receiver;

    public void Init(int receiver, string screenName)
    {
        NameTextMesh.text = screenName;
        Receiver = receiver;
    }
}
