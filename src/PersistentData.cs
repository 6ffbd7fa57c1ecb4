/*
 * Holds the game's saved state as an XML document. The root PersistentData holds per-scene records
 * and a list of objects on the sidewalk, and each object is stored as a TravelObjectData. Save
 * serializes the whole root to a file. Load reads from a file and LoadFromResources reads from a
 * bundled text asset; each deserializes into a fresh instance and copies its four serialized
 * fields onto this one. Both loaders report failure by returning false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;


/// <summary>
/// One saved object. Simple values become XML attributes, so renaming an attribute stops older
/// saves from filling that field, and the field keeps its default.
/// </summary>
public class TravelObjectData {
	[XmlAttribute("Name")]
	public string Name = string.Empty; 
	
	[XmlAttribute("UniqueID")]
	public string UniqueID = string.Empty;
	
	[XmlAttribute("OriginalScene")]
	public string OriginalScene = string.Empty;
	
	[XmlAttribute("xPos")]
	public float xPos = -1; //-1 because 0 is the centerpoint of the sidewalk

	[XmlAttribute("yPos")]
	public float yPos = -1; //-1 because 0 is the centerpoint of the sidewalk

	[XmlAttribute("zPos")]
	public float zPos = -1; //-1 because 0 is the centerpoint of the sidewalk

	[XmlAttribute("PrefabPath")]
	public string PrefabPath = string.Empty;
	
	[XmlAttribute("TexturePath")]
	public string TexturePath = string.Empty;
	
	[XmlAttribute("Parent")]
	public string Parent = string.Empty;
	
	[XmlAttribute("IsSleeping")]
	public bool IsSleeping = false;
	
	[XmlAttribute("IsSittingDown")]
	public bool IsSittingDown = false;
	
	[XmlAttribute("AnimationHasBeenToggled")]
	public bool AnimationHasBeenToggled = false;
	
	[XmlAttribute("LightHasBeenFixed")]
	public bool LightHasBeenFixed = false;
	
	[XmlAttribute("UnwrappedGift")]
	public bool UnwrappedGift = false;
	
	[XmlAttribute("IsCooked")]
	public bool IsCooked = false;
	
	[XmlAttribute("CurrentBrightness")]
	public float CurrentBrightness = 10f;
	
	[XmlAttribute("NumberOfDrinkServings")]
	public int NumberOfDrinkServings = -100;
	
	[XmlAttribute("LiquidColorR")]
	public float LiquidColorR = 1f;
	
	[XmlAttribute("LiquidColorG")]
	public float LiquidColorG = 1f;
	
	[XmlAttribute("LiquidColorB")]
	public float LiquidColorB = 1f;

	/// <summary>
	/// By default the liquid colour is opaque white, with one attribute per channel.
	/// </summary>
	[XmlAttribute("LiquidColorA")]
	public float LiquidColorA = 1f;
	
	[XmlArray("CombinedFrom")]
	[XmlArrayItem("string")]
	public List<string> CombinedFrom = new List<string>();
}


/// <summary>
/// Saved state for one scene, named by SceneName, with its objects grouped into separate lists by
/// role.
/// </summary>
public class SceneData {
	[XmlAttribute("SceneHasBeenInitialized")]
	public bool SceneHasBeenInitialized;
	
	[XmlAttribute("CameraPosition")]
	public float CameraPosition;

	[XmlAttribute("SceneName")]
	public string SceneName = string.Empty; 
	
	[XmlArray("DraggableObjectsInScene")]
	[XmlArrayItem("Object")]
	public List<TravelObjectData> DraggableObjectsInScene = new List<TravelObjectData>();
	
	[XmlArray("StaticObjectsInScene")]
	[XmlArrayItem("Object")]
	public List<TravelObjectData> StaticObjectsInScene = new List<TravelObjectData>();
	
	/// <summary>
	/// These XML element names differ from the field names. The fields can be renamed, but
	/// "RemovedObjects" and "AddedObjects" must stay as they are for existing saves to load.
	/// </summary>
	[XmlArray("RemovedObjects")]
	[XmlArrayItem("Object")]
	public List<TravelObjectData> RemovedTravelObjectDatas = new List<TravelObjectData>();
	
	[XmlArray("AddedObjects")]
	[XmlArrayItem("Object")]
	public List<TravelObjectData> AddedTravelObjectDatas = new List<TravelObjectData>();

	[XmlArray("CharactersWithItemsInScene")]
	[XmlArrayItem("Object")]
	public List<TravelObjectData> CharactersWithItemsInScene = new List<TravelObjectData>();
}

[XmlRoot("PersistentData")]
public class PersistentData {
	[XmlArray("SceneDatas")]
	public List<SceneData> SceneDatas = new List<SceneData>();
	
	[XmlArray("ObjectsOnSidewalk")]
	public List<TravelObjectData> ObjectsOnSidewalk = new List<TravelObjectData>();
	
	/// <summary>
	/// The serializer builds its instance with this initializer. If a loaded file lacks the
	/// attribute, the value stays 8.0 and is then copied over.
	/// </summary>
	[XmlAttribute("VersionNumber")]
	public float VersionNumber = 8.0f;
	[XmlAttribute("HasBeenInitialized")]
	public bool HasBeenInitialized;

    /// <summary>
    /// Being private, this is neither written nor read by XmlSerializer. It only carries the result
    /// of the latest Load.
    /// </summary>
    private bool _couldLoad;


    public void Save(string path) {
        var serializer = new XmlSerializer(typeof(PersistentData));
		// FileMode.Create replaces any existing file at the path.
		using(var stream = new FileStream(path, FileMode.Create)) {
			serializer.Serialize(stream, this);
		}

        Debug.Log("Saved persistant data to " + path);
	}
	
	public bool Load(string path) {
        _couldLoad = true;

        try
        {
            // LoadStream takes ownership of this stream and disposes it in its using block.
            Stream stream = new FileStream(path, FileMode.Open);
            LoadStream(stream);
            Debug.Log("Loaded persistant data from " + path);
        }
        catch (FileNotFoundException)
        {
            Debug.Log("Couldn't find file to load at path '" + path + "'. No big deal!");
            _couldLoad = false;
        }
        catch(Exception)
        {
            Debug.Log("Couldn't find file to load at path '" + path + "'. No big deal!");
            _couldLoad = false;
        }

        return _couldLoad;
	}

    private void LoadStream(Stream stream)
    {
        stream.Position = 0;
        var serializer = new XmlSerializer(typeof(PersistentData));
        using (stream)
        {
            var loaded = new PersistentData();
            try
            {
                loaded = serializer.Deserialize(stream) as PersistentData;
            }
            catch (Exception)
            {
                Debug.LogError("ERROR!! Save file can't be deserialized");
                throw;
            }
            // Only these four serialized fields are taken from the deserialized copy. A field
            // added to the class must also be copied here and in LoadXml, or it is read and then
            // dropped.
            ObjectsOnSidewalk = loaded.ObjectsOnSidewalk;
            SceneDatas = loaded.SceneDatas;
            HasBeenInitialized = loaded.HasBeenInitialized;
            VersionNumber = loaded.VersionNumber;
            stream.Flush();
            loaded = null;
        }
    }

    public bool LoadFromResources(string path)
    {
        // Resources.Load takes a path relative to a Resources folder, without the extension. A
        // missing asset, or one that is not text, ends up as null here.
        var originalSceneStates = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (originalSceneStates == null)
        {
            Debug.Log("Couldn't load original save file from " + path);
            return false;
        }

        try
        {
            // Any parse error is swallowed into a false return.
            LoadXml(originalSceneStates.ToString());
        }
        catch (Exception)
        {
            Debug.Log("Couldn't load original save file from " + path);
            return false;
        }
        return true;
    }

    void LoadXml(string xml)
    {
        var serializer = new XmlSerializer(typeof(PersistentData));

        using (var stream = new StringReader(xml))
        using (var reader = new XmlTextReader(stream))
        {
            // With a null resolver, the reader does not fetch external DTDs or entities referenced
            // by the XML.
            reader.XmlResolver = null;
            var loaded = serializer.Deserialize(reader) as PersistentData;
            reader.Close();
            stream.Dispose();
            ObjectsOnSidewalk = loaded.ObjectsOnSidewalk;
            SceneDatas = loaded.SceneDatas;
            HasBeenInitialized = loaded.HasBeenInitialized;
            VersionNumber = loaded.VersionNumber;
            loaded = null;
        }
    }
}
