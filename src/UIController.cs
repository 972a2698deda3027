using TMPro;
using UnityEngine;

/// <summary>
/// Shows and hides panels, and shows notifications.
/// </summary>
public class UIController : MonoBehaviour
{
    public static UIController instance;

    [Header("Notification")]
    public GameObject notificationPanel;
    public TextMeshProUGUI notificationTitleText;
    public TextMeshProUGUI notificationText;

    void Awake()
    {
        if (instance == null) instance = this;
    }

    void Start()
    {
        notificationPanel.SetActive(false);
    }

    public void SetActive(GameObject _panel, bool _active)
    {
        _panel.SetActive(_active);
    }

    /// <summary>
    /// Shows the notification for the given seconds. A newer notification replaces it, with its own
    /// time.
    /// </summary>
    public void CreateNotificationFunction(string _title, string _text, float _seconds)
    {
        notificationTitleText.text = _title;
        notificationText.text = _text;
        notificationPanel.SetActive(true);
        CancelInvoke(nameof(HideNotification));
        Invoke(nameof(HideNotification), _seconds);
    }

    void HideNotification()
    {
        notificationPanel.SetActive(false);
    }
}
