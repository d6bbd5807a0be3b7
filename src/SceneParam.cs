/// <summary>
/// Carries an identifier, a message and an optional object into a scene through OnParam; the
/// shorter constructors default the message to an empty string and the object to null.
/// </summary>
public class SceneParam {

	public string identifier;
	public string message;
	public object resObject;

	public SceneParam(string id) : this(id, string.Empty, null) {
	}

	public SceneParam(string id, string msg) : this(id, msg, null) {
	}

	public SceneParam(string id, string msg, object obj) {
		identifier = id;
		message = msg;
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
