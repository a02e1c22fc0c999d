/// <summary>
/// Parses a comma-separated string made of a count followed by that many android/ios pairs into
/// Links. GetLink takes a 1-based version and returns that entry's android link, or an empty string
/// when the version is below 1 or past the end.
/// </summary>
public class MyGameLinkConfig {
    public struct Link {
        public string android, ios;

        public Link(string a, string i) {
            android = a;
            ios = i;
        }
    }

    public Link[] Links;

    public void Load(string value) {
        int index = 0;

        string[] tokens = value.Split(',');

        int count = int.Parse(tokens[index++]);
        Links = new Link[count];

        for (int i = 0; i < count; i++) {
            Links[i] = new Link(tokens[index], tokens[index + 1]);
            index += 2;
        }
    }

    public string GetLink(int version) {
        if (version > Links.Length || version < 1) {
            return string.Empty;
        }

        return Links[version - 1].android;
    }
}
