/*
 * Stacks status text messages in a container. Each new message is instantiated one DeltaPosY step
 * below the newest one, and then it and every existing message are told to move up one step. Each
 * message removes itself from Messages once it fades out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatusBar : MonoBehaviour
{
    public GameObject StatusMessagePrefab;
    public RectTransform ContainerTransform;

    public List<StatusBarMessage> Messages;

    public float DeltaPosY = 21;

    // Use this for initialization
    void Start ()
    {
        // AddMessage reads this list, so it must run after Start.
        Messages = new List<StatusBarMessage>();
    }

    public void AddMessage(string text)
    {
        StatusBarMessage newMessage;
        if (Messages.Count != 0)
        {
            // With DeltaPosY 21 and the newest message at y 0, the new one starts at y -21.
            Vector2 lastMessagePos = Messages[Messages.Count - 1].ThisTransform.localPosition;
            Vector2 newPos = lastMessagePos + new Vector2(0, -DeltaPosY);
            newMessage = InstantiateStatusMessage(newPos);
        }
        else
        {
            newMessage = InstantiateStatusMessage(new Vector2(0, -DeltaPosY));
        }

        newMessage.Text = text;
        newMessage.MoveUp(12);

        foreach (StatusBarMessage message in Messages)
        {
            message.MoveUp(12);
        }

        Messages.Add(newMessage);
    }

    private StatusBarMessage InstantiateStatusMessage(Vector2 newPos)
    {
        GameObject clone = Instantiate(StatusMessagePrefab, transform.position, Quaternion.identity);
        // Local positions set afterwards are relative to ContainerTransform.
        clone.transform.parent = ContainerTransform;
        StatusBarMessage statusMessage = clone.GetComponent<StatusBarMessage>();
        // The back reference lets the message read DeltaPosY and remove itself from the list.
        statusMessage.StatusBar = this;
        statusMessage.ThisTransform.localPosition = newPos;
        return statusMessage;
    }
}
