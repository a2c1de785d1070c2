/// <summary>
/// Contact damage raised per physics step; GPRelic scales damage by fixedDeltaTime.
/// </summary>
public class EventLocalAttack : GameEvent {

public int damage;

}
