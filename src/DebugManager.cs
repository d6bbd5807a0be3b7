/// <summary>
/// Declares a manager with no members of its own, relying wholly on BaseManager.
/// </summary>
public class DebugManager : BaseManager<DebugManager> {

}
