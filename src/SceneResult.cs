/// <summary>
/// Same shape as SceneParam but meant for results passed to OnResult; ToString adds the object in
/// angle brackets only when one is set.
/// </summary>
public class SceneResult {

	public string identifier;
	public string message;
	public object resObject;
	
	public SceneResult(string id) : this(id, string.Empty, null) {
	}
	
	public SceneResult(string id, string message) : this(id, message, null) {
	}

	public SceneResult(string id, string message, object obj) {
		identifier = id;
		this.message = message;
		resObject = obj;
	}

	public override string ToString ()
	{
		if(resObject != null) {
			return "Scene [" + identifier + "]: " + message + " <" + resObject.ToString() + ">";
		} else {
			return "Scene [" + identifier + "]: " + message;
		}
	}
}
