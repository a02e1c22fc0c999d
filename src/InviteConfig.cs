/// <summary>
/// Splits a pipe-separated string into seven text fields in a fixed order: title, message, call to
/// action, deep link, two HTML email bodies, then email subject. Extra tokens are ignored, and
/// fewer than seven throw an index exception.
/// </summary>
public class InviteConfig {
    public string Title;
    public string Message;
    public string CallToAction;
    public string DeepLinkUri;
    public string EmailContentHtml;
    public string EmailContentHtml2;
    public string EmailSubjectText;

    public void Load(string value) {
        int index = 0;

        string[] tokens = value.Split('|');

        Title = tokens[index++];
        Message = tokens[index++];
        CallToAction = tokens[index++];
        DeepLinkUri = tokens[index++];
        EmailContentHtml = tokens[index++];
        EmailContentHtml2 = tokens[index++];
        EmailSubjectText = tokens[index++];
    }
}
