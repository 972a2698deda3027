/*
 * Shows username on the given or attached text with the literal <rainbow> and </rainbow> tags
 * removed; StripRainbowTags is static so it can be called without an instance.
 */
using UnityEngine;
using TMPro;

public class StripRainbowDisplay : MonoBehaviour
{
    public TextMeshProUGUI playerNameText;
    public string username;

    private void Start()
    {
        if (playerNameText == null)
            playerNameText = GetComponent<TextMeshProUGUI>();

        playerNameText.text = StripRainbowTags(username);
    }

    public static string StripRainbowTags(string name)
    {
        return name
            .Replace("<rainbow>", "")
            .Replace("</rainbow>", "");
    }
}
