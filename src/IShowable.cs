/// <summary>
/// Declares parameterless Show and Hide methods for types to implement.
/// </summary>
public interface IShowable
{
	void Show();
	void Hide();
}
