/*
 * Opens the device mail client through a mailto link with a fixed recipient and subject.
 */
using UnityEngine;

public class SendEmail : MonoBehaviour {

	public void SendRecoverEmail()
    {
        string email = "support@mailhost.example";
        string subject = MyEscapeURL("Question");
        string body = MyEscapeURL("");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// EscapeURL turns spaces into "+", so they are swapped for "%20", the space encoding a mailto
    /// link expects.
    /// </summary>
    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
