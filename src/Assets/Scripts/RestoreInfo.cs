/*
 * Holds the references of the account restore panel for other code to fill: the send button, the
 * e-mail and SMS controls with their labels and inputs, and the restore button with its texture.
 */
using UnityEngine;

// The e-mail/SMS account restore panel (PopupManager.RestoreInfo).
public class RestoreInfo : MonoBehaviour
{
    public GameObject Restore_btn_EmailSMS_Send;    // tag "0" e-mail, "1" SMS
    public GameObject Restore_Ctrl_Email;
    public GameObject Restore_Ctrl_SMS;
    public UILabel Restore_Tr_Email;
    public UILabel Restore_Tr_SMS;
    public GameObject Resotre_Email_1;              // UIInput
    public GameObject Resotre_Email_2;
    public GameObject Resotre_SMS_1;
    public GameObject Resotre_SMS_2;
    public GameObject Restore_Ctrl_Email_Name;      // UIInput
    public GameObject Restore_Ctrl_SMS_Name;
    public GameObject btn_Restore;                  // UIButton + BoxCollider
    public UITexture btx_Restore;
}
