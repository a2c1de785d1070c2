// A score-server or Facebook player; plain public fields so XmlSerializer round-trips it and AkUser[] for the caches.
public class AkUser
{
    public double userId;
    public string username;
    public int score;
}
