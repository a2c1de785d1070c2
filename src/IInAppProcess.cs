/// <summary>
/// Contract for handling a bought product and telling whether a unity id is unlocked.
/// </summary>
public interface IInAppProcess
{
  void process(AkInApp.Product p);
  bool isUnlock(string unityId);
}
