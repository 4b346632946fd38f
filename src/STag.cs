/*
 * Holds one track's genre byte with its album, artist, title and duration.
 */
namespace Beat_Hazard_XNA
{
    public class STag
    {
        public byte genre;
        public string album;
        public string artist;
        public string title;
        public string duration;
    }
}
