/// <summary>
/// Plain data record for a news entry: ID, title, details, image URL.
/// </summary>
internal class News
{
    public int id;
    public string title;
    public string details;
    public string imageURL;
}
