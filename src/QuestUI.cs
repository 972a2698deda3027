/*
 * Shows the player's current quest in a panel and sends quest actions to the server through
 * ClientSend. Opening the panel sends a quest request, and the reply arrives through
 * OnDataReceived, which switches between the no-quest and active-quest views. The start, submit
 * and skip buttons wired in Start only send requests; nothing here changes the views after them,
 * so the display changes only when OnDataReceived is called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuestUI : MonoBehaviour
{
    public static QuestUI instance;

    [Header("Root")]
    public GameObject questPanel;
    public Button closeButton;

    [Header("No Quest State")]
    public GameObject noQuestView;
    public Button startQuestButton;

    [Header("Active Quest State")]
    public GameObject activeQuestView;
    public TextMeshProUGUI questDescriptionText;
    public Button submitButton; // hidden for Kill type, shown for Deliver type
    public Button skipButton;

    private bool isDeliverType = false;

    void Awake()
    {
        // Only the first instance is kept; a later copy leaves the static reference unchanged but
        // still runs its own Start.
        if (instance == null) instance = this;
    }

    void Start()
    {
        // The panel starts hidden and appears only through OpenPanel.
        questPanel.SetActive(false);
        closeButton.onClick.AddListener(ClosePanel);
        startQuestButton.onClick.AddListener(OnStartQuestPressed);
        submitButton.onClick.AddListener(OnSubmitPressed);
        skipButton.onClick.AddListener(OnSkipPressed);
    }

    public void OpenPanel()
    {
        UIController.instance.SetActive(questPanel, true);
        // A fresh request goes out on every open, so until the reply arrives the views still show
        // the last data received.
        ClientSend.QuestRequest();
    }

    public void ClosePanel()
    {
        UIController.instance.SetActive(questPanel, false);
    }

    public void OnDataReceived(int _questID, string _description, int _progress, int _required, bool _isDeliverType)
    {
        isDeliverType = _isDeliverType;

        // A quest ID of -1 selects the no-quest view; any other ID shows the active view with its
        // description.
        if (_questID == -1)
        {
            noQuestView.SetActive(true);
            activeQuestView.SetActive(false);
        }
        else
        {
            noQuestView.SetActive(false);
            activeQuestView.SetActive(true);

            // Just show the clean description directly
            questDescriptionText.text = _description;

            // Submit only shows for Deliver type
            submitButton.gameObject.SetActive(_isDeliverType);
        }
    }

    void OnStartQuestPressed() { ClientSend.QuestStart(); }
    void OnSubmitPressed() { ClientSend.QuestSubmit(); }
    void OnSkipPressed() { ClientSend.QuestSkip(); }
}
