/// <summary>
/// One pop-up: text keys of its title and message, and its icon sprite.
/// </summary>
public class PopUpData
{
	public PopUpData(string title, string text, string icon)
	{
		Title = title;
		Text = text;
		Icon = icon;
	}

	public string Title { get; private set; }
	public string Text { get; private set; }
	public string Icon { get; private set; }
}
