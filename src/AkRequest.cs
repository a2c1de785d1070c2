// A Facebook app request received from a friend (gift or ask); XmlSerializable like AkUser.
public class AkRequest
{
    public string requestId;
    public AkUser sender;
    public AkRequestType type;

    // The request's kind: UIGiftBox shows one row per kind and sender.
    public override string ToString()
    {
        return type.ToString();
    }
}
