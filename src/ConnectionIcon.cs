/*
 * Picks the online or offline label from WsWrapper.IsConnectionOpen, read only when the object is
 * enabled.
 */
using UnityEngine;

public class ConnectionIcon : MonoBehaviour
{
    public GameObject OnlineLabel;
    public GameObject OfflineLabel;

    private void OnEnable()
    {
        bool isOnline = Singleton<Managers>.Instance.WsWrapper.IsConnectionOpen;

        OnlineLabel.SetActive(isOnline);
        OfflineLabel.SetActive(false == isOnline);
    }
}
