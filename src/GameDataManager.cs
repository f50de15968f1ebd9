/*
 * Keeps a single GameData object for the game and stores it as XML in Unity's persistent data
 * folder. The lazily created instance first tries to load the saved file; if there is no file or
 * reading fails, it builds a fresh GameData and calls Init. Reset and save both delete any
 * existing file first, and load replaces the in-memory data only when deserialization succeeds.
 */
using System.IO;
using System.Xml.Serialization;

internal class GameDataManager
{
	private GameData _gameData;
	public GameData GameData
	{
		get { return _gameData; }
		set { _gameData = value;  }
	}

	private static GameDataManager sInstance = null;
	public static GameDataManager Instance
	{
		get {
			if( sInstance == null )
				sInstance = new GameDataManager();
			return sInstance;
		}
	}

	private const string kSaveName = "savegamedata.xml";

	public GameDataManager()
	{
		// LoadGameData returns false both when no file exists and when deserialization throws, so
		// either case gives default data.
		if( !LoadGameData() )
		{
			_gameData = new GameData();
			_gameData.Init();
		}
	}

	public void ResetSaveGameData()
	{
		string fileName = UnityEngine.Application.persistentDataPath + "/" + kSaveName;
		if( File.Exists( fileName ) )
		{
			File.Delete( fileName );
		}
		// The in-memory data is replaced too, so a later SaveGameData writes defaults rather than
		// the old progress.
		_gameData = new GameData();
		_gameData.Init();
	}

	public bool SaveGameData()
	{
		string fileName = UnityEngine.Application.persistentDataPath + "/" + kSaveName;
		try
		{
			// If file exist it will not override it apparently.
			if( File.Exists( fileName ) )
			{
				File.Delete( fileName );
			}

			// If writing throws, the old file has already been deleted; the exception is logged
			// and false is returned.
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(GameData));
			TextWriter textWriter = new StreamWriter(UnityEngine.Application.persistentDataPath + "/" + kSaveName);
			xmlSerializer.Serialize(textWriter,_gameData);
			textWriter.Close();
			return true;
		}
		catch( System.Exception e )
		{
			UnityEngine.Debug.LogException( e );
		}
		return false;
	}

	public bool LoadGameData()
	{
		string SavegameDataPath = UnityEngine.Application.persistentDataPath + "/" + kSaveName;
		try
		{
			if( File.Exists( SavegameDataPath ) == true )
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(GameData));
				TextReader textReader = new StreamReader(UnityEngine.Application.persistentDataPath + "/" + kSaveName);

				// _gameData is assigned only if Deserialize succeeds; on an exception the previous
				// value stays in place.
				_gameData = (GameData)xmlSerializer.Deserialize(textReader);
				textReader.Close();

				return true;
			}
		}
		catch( System.Exception e )
		{
			UnityEngine.Debug.LogException( e );
		}
        return false;
	}
}
