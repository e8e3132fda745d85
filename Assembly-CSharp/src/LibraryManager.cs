using UnityEngine;

/// <summary>
/// Loads the data libraries once and says which language the texts use.
/// </summary>
public class LibraryManager : MonoBehaviour
{
	static LibraryManager instance;
	static bool isLoaded;

	public static LibraryManager self {
		get {
			if( instance == null ) {
				instance = (LibraryManager)FindObjectOfType( typeof( LibraryManager ) );
			}
			return instance;
		}
	}

	public static LibraryManager Instance {
		get { return self; }
	}

	public static bool IsJapanese {
		get { return Application.systemLanguage == SystemLanguage.Japanese; }
	}

	void Awake()
	{
		instance = this;
	}

	// true selects the Japanese texts
	public bool GetLanguage()
	{
		return IsJapanese;
	}

	// fills the libraries from the data tables; only the first call loads
	public void Load()
	{
		if( isLoaded ) {
			return;
		}
		isLoaded = true;
		Library<ShopLibrary>().Load();
		Library<RivalTowerLibrary>().Load();
		Library<VIPLibrary>().Load();
		Library<TutorialLibrary>().Load();
		Library<SNSFeedLibrary>().Load();
	}

	T Library<T>() where T : Component
	{
		T library = GetComponent<T>();
		if( library == null ) {
			library = gameObject.AddComponent<T>();
		}
		return library;
	}
}
