// A Facebook app request received from a friend (gift or ask); XmlSerializable like AkUser.
public class AkRequest
{
    public string requestId;
    public AkUser sender;
    public AkRequestType type;
}
