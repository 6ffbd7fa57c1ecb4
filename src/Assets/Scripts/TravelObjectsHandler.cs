/*
 * Keeps draggable and static scene items consistent across scene loads by mirroring them in a
 * persistent save. The save (PersistentData) holds one SceneData per scene plus a sidewalk list
 * that all scenes share. On setup, the save is loaded or rebuilt and AllObjectsInScene is built
 * from the live ItemData components. Items recorded as removed or held on the sidewalk are then
 * destroyed, and added and sidewalk items are instantiated from their TravelObjectData, before
 * saved parents, positions and flags are applied. While the scene runs, public callbacks from
 * draggable items keep AddedObjects, RemovedObjects, ObjectsOnSidewalk and other scenes' records
 * current. On leaving or quitting, the current scene's lists are rewritten from scratch and saved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// This class tracks items in the scene to make sure they stay between scenes
public class TravelObjectsHandler : MonoBehaviour
{
    /// <summary>
    /// Save files whose VersionNumber is below this value are thrown away in LoadData in favour of
    /// the bundled save; fresh or cleared saves are stamped with it.
    /// </summary>
    private static float currentVersionNumber = 8f;
    /// <summary>
    /// Full location of the save file, set in LoadData. Every Save call writes here, so LoadData
    /// has to run before anything saves. Being static, the value stays set across scene loads.
    /// </summary>
    private static string path = string.Empty;

    // List of unique id's for objects that were added to this scene
    public List<string> AddedObjects;

    // List of travel data for objects that shouldn't spawn in this scene
    public List<TravelObjectData> RemovedObjects;

    // List of objects that were saved to the sidewalk
    public List<DraggableItemData> ObjectsOnSidewalk;

    // Dictionary of all objects in the scene, indexed by unique id
    public Dictionary<string, ItemInScene> AllObjectsInScene;

    // List of all draggable objects in scene
    public List<DraggableItemData> AllDraggableObjectsInScene;

    // List of all static objects in scene
    public List<ItemData> StaticObjectsInScene;

    // List of characters in scene
    public List<DraggableItemData> CharactersInScene;

    // Reference to sidewalk
    private SidewalkSurface sidewalkSurface;

    // Reference to the instance scene data
    private SceneData currentSceneData;

    // Reference to instance
    private static TravelObjectsHandler instance;

    // Reference to persistent data
    private static PersistentData persistentData;

    // Property - Instance
    public static TravelObjectsHandler Instance
    {
        get
        {
            // Set in SetupHandler, so this is null until the first setup has run (Awake in builds,
            // Start in the editor); a setup in a later scene replaces it.
            return instance;
        }
    }

    /// <summary>
    /// Reads the save from persistentDataPath. A failed load and a VersionNumber below
    /// currentVersionNumber both fall back to LoadOriginalData; for example, a file at version 7 is
    /// replaced while the current value is 8. A file that loads and is current is kept and not
    /// rewritten here.
    /// </summary>
    private static void LoadData()
    {
        System.GC.Collect();
        path = Application.persistentDataPath + "/PersistentData_TelvelixTown.xml";
        // persistentData is replaced on every call, so each setup starts from what was last
        // written to disk, not from the previous scene's in-memory copy.
        persistentData = new PersistentData();
        if (!persistentData.Load(path))
        {
            Debug.Log("Failed to load persistent data from " + path + ", will load original save file instead");

            LoadOriginalData();
        }
        else if (persistentData.VersionNumber < currentVersionNumber)
        {
            Debug.Log("Save file version is too old, will load original save file instead (version is: " + persistentData.VersionNumber + ", should be: " + currentVersionNumber + ")");
            LoadOriginalData();
        }
    }

    /// <summary>
    /// Replaces the in-memory save with the bundled copy under Resources, or with an empty
    /// PersistentData stamped with the current version if that load fails. Either way the result is
    /// written to path at once, so the next LoadData finds a current file on disk. This expects
    /// persistentData to already hold an instance, as LoadData creates one first.
    /// </summary>
    private static void LoadOriginalData()
    {
        string resourcesPath = "SaveData/PersistentData_TelvelixTown";
        if (persistentData.LoadFromResources(resourcesPath))
        {
            Debug.Log("Loaded save file from " + resourcesPath);
        }
        else
        {
            Debug.Log("Failed to load file from " + resourcesPath);
            Debug.Log("Will clear persistent data");
            persistentData = new PersistentData();
            persistentData.VersionNumber = currentVersionNumber;
        }

        persistentData.Save(path);
    }

    /// <summary>
    /// In builds, setup runs in Awake, so Instance and the loaded data exist before other
    /// components' Start runs; in the editor it is deferred to Start instead.
    /// </summary>
    private void Awake()
    {
        if (Application.isEditor)
        {
            return;
        }

        SetupHandler();
    }

    /// <summary>
    /// In the editor SetupHandler runs here rather than in Awake. Both paths then resize colliders,
    /// look up the sidewalk and drop loose items, so these steps always follow setup.
    /// </summary>
    private void Start()
    {
        if (Application.isEditor)
        {
            System.GC.Collect();
            SetupHandler();
        }

        ColliderTools.AdjustCollidersMinSize();
        // sidewalkSurface stays null when the scene has no object of that name;
        // SaveDataForObjectsInScene later reads it when reparenting characters.
        if (GameObject.Find("SidewalkSurface") != null)
        {
            sidewalkSurface = GameObject.Find("SidewalkSurface").GetComponent<SidewalkSurface>();
        }

        // Runs after setup has created and destroyed travel objects, so it sees the final
        // AllDraggableObjectsInScene.
        AddItemsToNearestSurface();
    }

    /// <summary>
    /// Order matters here. The dictionary must exist before initial data is gathered, and scene
    /// records must exist before currentSceneData is looked up. Every saved TravelObjectData must
    /// also be attached to its live item before LoadDataForObjectsInScene applies them. In the Map
    /// scene only the save is loaded and Instance set; none of the scene lists are built.
    /// </summary>
    private void SetupHandler()
    {
        LoadData();

        // Set instance to this
        instance = this;

        // Don't handle data if we are in Map
        if (Application.loadedLevelName == "Map")
        {
            return;
        }

        // Built before the initialization blocks, because CreateInitialDataForObjectsInScene reads
        // AllDraggableObjectsInScene and StaticObjectsInScene.
        SetupAllObjectsInSceneDictionary();

        // Make sure scenes exist in persistentData
        if (persistentData.HasBeenInitialized == false)
        {
            // Only these seven scenes get SceneData records, and Find below returns null for any
            // other scene name. On a fresh save this block and the sidewalk block further down
            // both run in the same setup, since HasBeenInitialized is set true only after the
            // sidewalk data exists.
            string[] scenes = new string[] { "Park", "Restaurant", "FamilyHome", "HavannasRoom", "PoliceStation", "Store", "ParkWithLake" };
            foreach (string scene in scenes)
            {
                SceneData newSceneData = new SceneData();
                newSceneData.SceneName = scene;
                persistentData.SceneDatas.Add(newSceneData);
            }

            persistentData.Save(path);
        }

        // Set CurrentSceneData
        currentSceneData = persistentData.SceneDatas.Find(e => e.SceneName == Application.loadedLevelName);

        // On the first visit to a scene, its hand-placed objects are recorded as the baseline
        // along with the starting camera x, and the save is written at once.
        if (currentSceneData.SceneHasBeenInitialized == false)
        {
            currentSceneData.SceneHasBeenInitialized = true;
            currentSceneData.CameraPosition = Camera.main.transform.position.x;
            CreateInitialDataForObjectsInScene();
            persistentData.Save(path);
        }

        // Runs once per save, after the current scene's baseline, and fills the shared sidewalk
        // list with the starting characters and hats.
        if (persistentData.HasBeenInitialized == false)
        {
            CreateInitialDataForObjectsOnSidewalk();

            persistentData.HasBeenInitialized = true;
            persistentData.Save(path);
        }

        // Adjust the camera position
        try
        {  
            // Only x comes from the save; y and z keep the scene's own camera values.
            Camera.main.transform.position = new Vector3(currentSceneData.CameraPosition, Camera.main.transform.position.y, Camera.main.transform.position.z);

            // Update scene data
            foreach (TravelObjectData tod in currentSceneData.DraggableObjectsInScene) 
            {
                // Attaches each saved record to its live item by unique id. Saved ids with no live
                // item are skipped, and live items with no record keep a null tod until
                // LoadDataForItem creates one.
                if (AllObjectsInScene.ContainsKey(tod.UniqueID)) 
                {
                    AllObjectsInScene[tod.UniqueID].tod = tod;
                }
            }

            foreach (TravelObjectData tod in currentSceneData.StaticObjectsInScene) 
            {
                // Static items get their records the same way as draggables.
                if (AllObjectsInScene.ContainsKey(tod.UniqueID)) 
                {
                    AllObjectsInScene[tod.UniqueID].tod = tod;
                }
            }

            // Move items back to the sidewalk surface
            foreach (TravelObjectData tod in persistentData.ObjectsOnSidewalk)
            {
                // A scene copy of any object that the save places on the sidewalk is destroyed
                // here. It leaves AllObjectsInScene, so the sidewalk loop below instantiates it
                // again from the sidewalk record, leaving one instance.
                if (AllObjectsInScene.ContainsKey(tod.UniqueID) == false)
                {
                    continue;
                }

                DestroyTravelObject(tod);
            }

            // Rebuilt from the scene's saved removal list, and any matching item still present
            // from the scene file is destroyed. DestroyTravelObject may also drop an entry from
            // RemovedObjects again when no live item, added record or sidewalk record matches it.
            RemovedObjects = new List<TravelObjectData>();
            foreach (TravelObjectData travelObjectData in currentSceneData.RemovedTravelObjectDatas) 
            {
                RemovedObjects.Add(travelObjectData);
                DestroyTravelObject(travelObjectData);
            }

            // Each added record is instantiated, or its existing item reused, and its id is listed
            // in AddedObjects. If the same id is also in RemovedObjects, it is kept out of the
            // draggable list and destroyed unless the sidewalk holds it. Otherwise it joins the
            // scene's draggables.
            AddedObjects = new List<string>();
            foreach (TravelObjectData travelObjectData in currentSceneData.AddedTravelObjectDatas) 
            {
                DraggableItemData draggableItemData = CreateTravelObject(travelObjectData);
                if (draggableItemData != null) 
                {
                    AddedObjects.Add(draggableItemData.uniqueID);
                    if (RemovedObjects.Find(s => s.UniqueID == travelObjectData.UniqueID) != null)
                    {
                        AllDraggableObjectsInScene.Remove(draggableItemData);

                        // Destroy item if it was previously removed and it's not on the sidewalk
                        if (persistentData.ObjectsOnSidewalk.Find(s => s.UniqueID == travelObjectData.UniqueID) == null)
                        {
                            SafelyDestroyItem(draggableItemData);
                        }
                    }
                    else
                    {
                        AllDraggableObjectsInScene.Add(draggableItemData);
                    }
                }
            }

            // Every sidewalk record becomes a live object, including ones destroyed above. Records
            // whose prefab fails to load are left out of ObjectsOnSidewalk.
            ObjectsOnSidewalk = new List<DraggableItemData>();
            foreach (TravelObjectData travelObjectData in persistentData.ObjectsOnSidewalk)
            {
                DraggableItemData draggableItemData = CreateTravelObject(travelObjectData);
                if (draggableItemData != null) 
                {
                    ObjectsOnSidewalk.Add(draggableItemData);
                }
            }

            // Applies parents, positions and flags from the attached records to the scene
            // draggables, saved statics and sidewalk items.
            LoadDataForObjectsInScene();
            // Needs ObjectsOnSidewalk filled first, because it moves entries out of that list into
            // the scene.
            MoveCharactersFromSidewalkToRoom();
        }
        catch (UnityException e)
        {
            HandleException(e);
        }
        catch (NullReferenceException e)
        {
            HandleException(e);
        }
        catch (KeyNotFoundException e)
        {
            HandleException(e);
        }
        catch (Exception e)
        {
            HandleException(e);
        }
    }

    /// <summary>
    /// Wipes the save to an empty PersistentData at the current version and reloads the same scene,
    /// which runs setup again against that file.
    /// </summary>
    private void HandleException(Exception e)
    {
        Debug.LogError("ERROR! ERROR! ERROR! Failed to load from save file, will reset the save file to its original state and reload the scene.");
        Debug.LogError("Exception: " + e);
        ClearPersistentData();
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Items whose parent is missing or has no Surface component are collected first. Each is then
    /// dropped onto the nearest surface, except items whose parent carries a DraggableGift.
    /// </summary>
    private void AddItemsToNearestSurface() 
    {
        List<DraggableItemData> itemsWithNoParent = new List<DraggableItemData>();
        foreach (DraggableItemData item in AllDraggableObjectsInScene)
        {
            if (item.gameObject.transform.parent == null || item.gameObject.transform.parent.GetComponent<Surface>() == null)
            {
                itemsWithNoParent.Add(item);
            }
        }
        foreach (DraggableItemData item in itemsWithNoParent)
        {
            if (item.transform.parent != null && item.transform.parent.GetComponent<DraggableGift>()) 
            {
                continue;
            }

            Debug.Log(item + " will drop down to nearest surface");
            item.gameObject.GetComponent<DraggableItem>().DropDownToNearestSurface(false, null);
        }
    }

	// Move characters from sidewalk surface to a room
	private void MoveCharactersFromSidewalkToRoom() 
    {
        // SaveDataForObjectsInScene lists characters left in a room in that room's
        // CharactersWithItemsInScene and also in the shared sidewalk list. On entry, each sidewalk
        // record also listed for this room is moved from ObjectsOnSidewalk back into the scene's
        // draggables. Entries that are missing from the dictionary or not draggable are logged and
        // skipped.
        foreach (TravelObjectData tod in persistentData.ObjectsOnSidewalk)
        {
            if (currentSceneData.CharactersWithItemsInScene.Find(s => s.UniqueID == tod.UniqueID) != null)
            {
                if (AllObjectsInScene.ContainsKey(tod.UniqueID) == false)
                {
                    Debug.LogError("ERROR! " + tod.UniqueID + " doesn't exist in AllObjectsInScene");
                    continue;
                }

                if ((AllObjectsInScene[tod.UniqueID].itemData is DraggableItemData) == false)
                {
                    Debug.LogError("ERROR! ItemData for " + tod.UniqueID + " is not a DraggableItemData");
                    continue;
                }

                DraggableItemData itemData = (DraggableItemData)AllObjectsInScene[tod.UniqueID].itemData;

                // A character still carrying the sidewalk's starting origin takes this room as its
                // origin. For example, Character_Anton, first left in Park, gets originalScene
                // Park.
                if (itemData.originalScene == "Sidewalk") 
                {
                    itemData.originalScene = currentSceneData.SceneName;
                }

                // Checked first so a character already among the scene's draggables is not listed
                // twice.
                if (AllDraggableObjectsInScene.Contains(itemData) == false) 
                {
                    AllDraggableObjectsInScene.Add(itemData);
                }

                ObjectsOnSidewalk.Remove(itemData);

                // GetComponentsInChildren also returns the character's own component, which is
                // skipped. Carried items that are not themselves listed for this room are treated
                // as arriving here, which updates their added and removed records.
                foreach (DraggableItemData childItemData in itemData.gameObject.GetComponentsInChildren<DraggableItemData>()) 
                {
                    if (childItemData == itemData) 
                    {
                        continue;
                    }

                    if (currentSceneData.CharactersWithItemsInScene.Find(s => s.UniqueID == childItemData.uniqueID) != null)
                    {
                        continue;
                    }

                    HandleObjectSceneArrival(childItemData);
                }
            }
        }
	}

    // Handle an object entering a scene
    private void HandleObjectSceneArrival(DraggableItemData itemData) 
    {
        // An item found in this scene's RemovedObjects simply has that removal cancelled.
        // Otherwise its id joins AddedObjects and, when its origin scene has a record, its
        // TravelObjectData is added to that scene's removed list. Either way it ends up among the
        // scene's draggables and off the sidewalk. Items not in AllObjectsInScene are logged and
        // ignored.
        if (AllObjectsInScene.ContainsKey(itemData.uniqueID) == false)
        {
            Debug.LogError("ERROR! " + itemData.uniqueID + " doesn't exist in AllObjectsInScene");
            return;
        }

        if (RemovedObjects.Find(s => s.UniqueID == itemData.uniqueID) != null) 
        {
            RemovedObjects.Remove(RemovedObjects.Find(s => s.UniqueID == itemData.uniqueID));
        }
        else 
        {
            if (AddedObjects.Contains(itemData.uniqueID) == false) 
            {
                AddedObjects.Add(itemData.uniqueID);
            }
            
            // Update original scene
            SceneData originalScene = persistentData.SceneDatas.Find(e => e.SceneName == itemData.originalScene);
            if (originalScene != null) 
            {
                // Checked first so repeated arrivals do not add duplicate removal records to the
                // origin scene.
                if (originalScene.RemovedTravelObjectDatas.Find(s => s.UniqueID == itemData.uniqueID) == null) 
                {
                    originalScene.RemovedTravelObjectDatas.Add(AllObjectsInScene[itemData.uniqueID].tod);
                }
            }
        }

        // Add to all draggable objects in scene
        if (AllDraggableObjectsInScene.Contains((DraggableItemData)AllObjectsInScene[itemData.uniqueID].itemData) == false) {
            AllDraggableObjectsInScene.Add((DraggableItemData)AllObjectsInScene[itemData.uniqueID].itemData);
        }

        // List.Remove returns false for an absent item, so this also covers items that were never
        // on the sidewalk.
        ObjectsOnSidewalk.Remove((DraggableItemData)AllObjectsInScene[itemData.uniqueID].itemData);
    }

    // Handle an object leaving a scene
    private void HandleObjectSceneDeparture(DraggableItemData itemData) 
    {
        // Moves an item onto the sidewalk. If it came from another known scene, its id is dropped
        // from AddedObjects, so it is no longer saved as added here. If it belongs to this scene,
        // or its origin scene has no record, a copy of its record goes into RemovedObjects, so the
        // scene file's copy is destroyed on the next load.
        SceneData originalScene = persistentData.SceneDatas.Find(e => e.SceneName == itemData.originalScene);
        if (originalScene != null && originalScene.SceneName != Application.loadedLevelName)
        {
            AddedObjects.Remove(itemData.uniqueID);
        }
        else
        {
            if (AllObjectsInScene.ContainsKey(itemData.uniqueID) == false)
            {
                Debug.LogError("ERROR!! " + itemData.uniqueID + " doesn't exist in AllObjectsInScene");
                return;
            }

            TravelObjectData tod = AllObjectsInScene[itemData.uniqueID].tod;

            // Create a new TravelObjectData for the object to not affect the scene data
            TravelObjectData newTod = new TravelObjectData();
            // Only these fields are copied, so flags such as IsSleeping or NumberOfDrinkServings
            // keep whatever a new TravelObjectData starts with. SaveData keeps rewriting the
            // dictionary record on each save, so this separate object keeps the position and
            // parent from the moment of departure.
            newTod.Name = tod.Name;
            newTod.UniqueID = tod.UniqueID;
            newTod.OriginalScene = tod.OriginalScene;
            newTod.xPos = tod.xPos;
            newTod.yPos = tod.yPos;
            newTod.zPos = tod.zPos;
            newTod.PrefabPath = tod.PrefabPath;
            newTod.TexturePath = tod.TexturePath;
            newTod.Parent = tod.Parent;
            newTod.CombinedFrom = tod.CombinedFrom;
            // CombinedFrom here is the flat form with two strings per source, so a count above 2
            // means more than one id/scene pair.
            if (newTod.CombinedFrom.Count > 2) 
            {
                Debug.LogError("ERROR!!!! Combined from list is too long for " + newTod.UniqueID);
            }

            if (RemovedObjects.Find(s => s.UniqueID == newTod.UniqueID) == null)
            {
                RemovedObjects.Add(newTod);
            }
        }

        // The item leaves the scene's draggables and joins the sidewalk list, which
        // SaveDataForObjectsInScene writes to the shared sidewalk save.
        AllDraggableObjectsInScene.Remove(itemData);
        ObjectsOnSidewalk.Add(itemData);
    }

	// Add a new draggable object
    public void HandleObjectSceneAddition(DraggableItem item, string prefabPath) 
	{
        // Registers a newly spawned item by attaching a DraggableItemData with this scene as
        // origin, building a unique id, and listing it as added and draggable. Its
        // TravelObjectData is captured at once from the current transform and components.
        string originalScene = Application.loadedLevelName;
        DraggableItemData data = item.gameObject.AddComponent<DraggableItemData>();
        data.prefabPath = prefabPath;
        data.originalScene = originalScene;
        if (item.gameObject.GetComponent<SpriteTextureLoader>() != null)
        {
            // Strips the sprite name from the loader's path to leave the folder. For example,
            // spritePath Graphics/Food_hd/Apple with spriteName Apple gives Graphics/Food_hd/.
            data.texturePath = item.gameObject.GetComponent<SpriteTextureLoader>().spritePath.Replace(item.gameObject.GetComponent<SpriteTextureLoader>().spriteName, string.Empty);
        }
        // Each of the three folder endings becomes the _SUFFIX placeholder that the sidewalk
        // records also use, so Graphics/Food_hd/ becomes Graphics/Food_SUFFIX/.
        data.texturePath = data.texturePath.Replace("_sd/", "_SUFFIX/");
        data.texturePath = data.texturePath.Replace("_hd/", "_SUFFIX/");
        data.texturePath = data.texturePath.Replace("_iPadhd/", "_SUFFIX/");

        // Set up unique id
        string id = originalScene + "_" + item.gameObject.name + "_" + item.gameObject.transform.position.x + "_" + item.gameObject.transform.position.y + 
            "_" + item.gameObject.transform.position.z;
        // The default id joins scene, object name and world position with underscores, such as
        // Park_Ball_1.5_2_0. Characters and hats instead use Character_ or Accessory_ plus the
        // object name, matching the ids of the sidewalk records.
        if (item.gameObject.GetComponent<DraggableCharacter>() != null)
        {
            id = "Character_" + item.gameObject.name;
        }
        else if (item.gameObject.GetComponent<DraggableHat>() != null)
        {
            id = "Accessory_" + item.gameObject.name;
        }

        // On a clash, a random number from 10 to 99999 is appended (integer Random.Range excludes
        // the upper bound), for example Park_Ball_1.5_2_0_4821. If that also clashes, the item is
        // not registered and the method returns.
        if (AllObjectsInScene.ContainsKey(id))
        {
            int rnd = UnityEngine.Random.Range(10, 100000);
            id = id + "_" + rnd;
            if (AllObjectsInScene.ContainsKey(id)) 
            {
                Debug.LogError("ERROR! UniqueId " + id + " already exists, aborting!");
                return;
            }
        }
        data.uniqueID = id;

        ItemInScene si = new ItemInScene();
        si.itemData = data;
        // The record is created up front, so SaveDataForObjectsInScene can write AddedObjects from
        // AllObjectsInScene without a missing tod.
        si.tod = CreateTravelObjectDataForItemData(data);

        AddedObjects.Add(data.uniqueID);
        AllDraggableObjectsInScene.Add(data);
        AllObjectsInScene.Add(data.uniqueID, si);
	}

	// Remove draggable object
	public void HandleObjectSceneRemoval(DraggableItemData itemData, bool shouldSpawnAgain)
	{
        // Called when an item is thrown away. With shouldSpawnAgain, the item's removal record is
        // cleared in its origin scene, or in RemovedObjects when that is this scene, so it
        // reappears there on the next load. Without it, the removal is made permanent. An added
        // record is deleted together with any removal record; otherwise a removal record is added.
        // Finally the item leaves AddedObjects and the live lists.
        if (AllObjectsInScene.ContainsKey(itemData.uniqueID) == false)
        {
            Debug.LogError("ERROR! " + itemData.uniqueID + " doesn't exist in AllObjectsInScene");
            return;
        }

        // Handle Original scene
        SceneData originalScene = persistentData.SceneDatas.Find(e => e.SceneName == itemData.originalScene);
        if (originalScene != null)
        {

            if (shouldSpawnAgain) 
            {
                if (originalScene != currentSceneData)
                {
                    // Find returns null when nothing matches, and List.Remove(null) then removes
                    // nothing, so a missing record is left alone.
                    originalScene.RemovedTravelObjectDatas.Remove(originalScene.RemovedTravelObjectDatas.Find(s => s.UniqueID == itemData.uniqueID));
                }
                else
                {
                    RemovedObjects.Remove(RemovedObjects.Find(s => s.UniqueID == itemData.uniqueID));
                }
            }
            else 
            {
                if (originalScene != currentSceneData)
                {
                    if (originalScene.AddedTravelObjectDatas.Find(s => s.UniqueID == itemData.uniqueID) != null) 
                    {
                        originalScene.AddedTravelObjectDatas.Remove(originalScene.AddedTravelObjectDatas.Find(s => s.UniqueID == itemData.uniqueID));
                        if (originalScene.RemovedTravelObjectDatas.Find(s => s.UniqueID == itemData.uniqueID) != null) 
                        {
                            originalScene.RemovedTravelObjectDatas.Remove(originalScene.RemovedTravelObjectDatas.Find(s => s.UniqueID == itemData.uniqueID));
                        }
                    }
                    else if (originalScene.RemovedTravelObjectDatas.Find(s => s.UniqueID == itemData.uniqueID) == null)
                    {
                        originalScene.RemovedTravelObjectDatas.Add(AllObjectsInScene[itemData.uniqueID].tod);
                    }
                }
                else
                {
                    // For this scene the same decision goes through AddedObjects and
                    // RemovedObjects, which SaveDataForObjectsInScene writes out as the scene's
                    // added and removed lists.
                    if (AddedObjects.Contains(itemData.uniqueID)) 
                    {
                        if (RemovedObjects.Find(s => s.UniqueID == itemData.uniqueID) != null) 
                        {
                            RemovedObjects.Remove(RemovedObjects.Find(s => s.UniqueID == itemData.uniqueID));
                        }
                    }
                    else if (RemovedObjects.Find(s => s.UniqueID == AllObjectsInScene[itemData.uniqueID].tod.UniqueID) == null)
                    {
                        RemovedObjects.Add(AllObjectsInScene[itemData.uniqueID].tod);
                    }
                }
            }
        }
        else 
        {
            Debug.LogError("Couldn't find scene data for " + itemData.originalScene);
        }

        // Dropping the id means the item is no longer written as added to this scene on save.
        if (AddedObjects.Contains(itemData.uniqueID))
        {
            AddedObjects.Remove(itemData.uniqueID);
        }

        AllDraggableObjectsInScene.Remove(itemData);
        ObjectsOnSidewalk.Remove(itemData);

        // A respawning combined item restores each source it was made from. combinedFrom entries
        // are [id, scene] pairs, and the id's removal record is cleared in that scene, or in
        // RemovedObjects when the scene is this one or has no record. For example, [Cup_1,
        // Restaurant] seen from another room clears Cup_1 from Restaurant's removed list.
        if (shouldSpawnAgain) 
        {
            // Update combined parent objects
            foreach (List<string> combinedObject in itemData.combinedFrom) 
            {
                if (combinedObject.Count > 2) 
                {
                    Debug.LogError("ERROR!!!! Combined from list is too long for " + itemData.uniqueID);
                }
                string parentID = combinedObject[0];
                string parentScene = combinedObject[1];

                SceneData parentSceneData = persistentData.SceneDatas.Find(e => e.SceneName == parentScene);
                if (parentSceneData != null && parentSceneData != currentSceneData)
                {
                    parentSceneData.RemovedTravelObjectDatas.Remove(parentSceneData.RemovedTravelObjectDatas.Find(s => s.UniqueID == parentID));
                }
                else
                {
                    RemovedObjects.Remove(RemovedObjects.Find(s => s.UniqueID == parentID));
                }
            }

            if (itemData.combinedFrom.Count > 2) 
            {
                Debug.LogError("ERROR!!!! Combined from list is too long for " + itemData.uniqueID);
            }
        }
	}

    /// <summary>
    /// Returns the live item for a record, instantiating it from its prefab when the id is not yet
    /// registered. For a registered id, the stored record's parent and position are updated only
    /// when the incoming record names a different, non-empty parent. Returns null if the prefab
    /// cannot be loaded. Parenting is not done here; LoadDataForItem applies tod.Parent later.
    /// </summary>
    DraggableItemData CreateTravelObject(TravelObjectData travelObjectData)
    {
        System.GC.Collect();
        if (AllObjectsInScene.ContainsKey(travelObjectData.UniqueID))
        {
            ItemInScene itemInScene = AllObjectsInScene[travelObjectData.UniqueID];
            if (travelObjectData.Parent.Length > 0 && itemInScene.tod.Parent != travelObjectData.Parent)
            {
                itemInScene.tod.Parent = travelObjectData.Parent;
                itemInScene.tod.xPos = travelObjectData.xPos;
                itemInScene.tod.yPos = travelObjectData.yPos;
                itemInScene.tod.zPos = travelObjectData.zPos;
            }

            return (DraggableItemData)AllObjectsInScene[travelObjectData.UniqueID].itemData;
        }

        // Resources.Load takes a path relative to a Resources folder, without extension. For
        // example, Assets/Resources/Prefabs/Characters/Anton.prefab becomes
        // Prefabs/Characters/Anton.
        UnityEngine.Object prefab = Resources.Load<GameObject>(travelObjectData.PrefabPath.Replace("Assets/Resources/", string.Empty).Replace(".prefab", string.Empty));
        
        if (!prefab) 
        {
            Debug.LogError("Could not load prefab " + travelObjectData.PrefabPath + " for: " + travelObjectData.UniqueID);
            return null;
        }
        
        GameObject newItem = (UnityEngine.Object.Instantiate(prefab) as GameObject);
        // Instantiate appends (Clone) to the name. Removing it keeps the name equal to the
        // prefab's, which SaveData later stores as the record's Name.
        newItem.name = newItem.name.Replace("(Clone)", string.Empty);

        // Setup sprites
        foreach (SpriteRenderer sr in newItem.GetComponentsInChildren<SpriteRenderer>())
        {
            // Renderers on child objects that carry their own ItemData are left to that item. The
            // root renderer and plain child renderers each get a SpriteTextureLoader pointed at
            // the record's texture path.
            if (sr != newItem.GetComponent<SpriteRenderer>() && sr.gameObject.GetComponent<ItemData>()) 
            {
                continue;
            }

            SpriteTextureLoader loader = sr.gameObject.AddComponent<SpriteTextureLoader>();
            loader.spriteRenderer = sr;

            // An empty texture path is only logged; loading still goes ahead with it.
            if (travelObjectData.TexturePath == null || travelObjectData.TexturePath == string.Empty) 
            {
                Debug.LogError("ERROR! Texture path for " + sr.gameObject.name + " is null! (In CreateTravelObject)");
            }

            loader.spritePath = travelObjectData.TexturePath;

            if (sr.sprite != null) 
            {
                loader.spriteName = sr.sprite.name;
            }
            else 
            {
                loader.spriteName = sr.gameObject.name;
            }

            // TexturePath is tried first as a full sprite path, then as a folder with the sprite
            // name appended. A sidewalk character path already ends in a file name, while a path
            // saved by HandleObjectSceneAddition ends in a folder and needs the name added.
            if (loader.LoadSprite() == false)
            {
                loader.spritePath = travelObjectData.TexturePath + loader.spriteName;
                loader.LoadSprite();
            }
        }

        // Set position
        newItem.transform.localPosition = new Vector3(travelObjectData.xPos, travelObjectData.yPos, travelObjectData.zPos);

        // The new DraggableItemData is filled from the record, and the record object itself
        // becomes the item's tod, so later saves write back into it.
        DraggableItemData itemData = newItem.gameObject.AddComponent<DraggableItemData>();

        itemData.texturePath = travelObjectData.TexturePath;

        itemData.prefabPath = travelObjectData.PrefabPath;
        itemData.originalScene = travelObjectData.OriginalScene;
        itemData.uniqueID = travelObjectData.UniqueID;
        itemData.name = travelObjectData.Name;

        ItemInScene newItemInScene = new ItemInScene();
        newItemInScene.itemData = itemData;
        newItemInScene.tod = travelObjectData;
        // The ContainsKey check at the top ensures the id is free here, so Add does not throw.
        AllObjectsInScene.Add(itemData.uniqueID, newItemInScene);

        // Also add unique id:s for children
        foreach (Transform child in newItem.transform)
        {
            // Only direct children are visited, since enumerating a Transform yields its immediate
            // children. Each gets an ItemData and a dictionary entry so it can serve as a parent
            // id. Character children use their bare object name, the form sidewalk hat records
            // give as Parent, such as Character_Bo_Head; other children append their world
            // position. An existing entry with the same id is overwritten.
            if (child.gameObject.name == "PivotTransforms") 
            {
                continue;
            }

            ItemData childData = child.gameObject.AddComponent<ItemData>();
            string childId = child.gameObject.name + "_" + child.transform.position.x + "_" + 
                child.transform.position.y + "_" + child.transform.position.z;
            if (newItem.GetComponent<DraggableCharacter>() != null) 
            {
                childId = child.gameObject.name;
            }
            childData.uniqueID = childId;
            childData.texturePath = travelObjectData.TexturePath;

            ItemInScene si = new ItemInScene();
            si.itemData = childData;
            if (AllObjectsInScene.ContainsKey(childData.uniqueID) == false)
            {
                AllObjectsInScene.Add(childData.uniqueID, si);
            }
            else 
            {
                AllObjectsInScene[childData.uniqueID] = si;
            }
        }

        return itemData;
    }

    private void DestroyTravelObject(TravelObjectData travelObjectData) 
    {
        // Removes the live copy of a record's item. If the id is not registered, the record is
        // dropped from RemovedObjects unless this scene's added list or the sidewalk still refers
        // to it. Entries whose item is null or not draggable are only warned about. Otherwise the
        // item leaves the draggable list and the dictionary, and its GameObject is destroyed.
        if (AllObjectsInScene.ContainsKey(travelObjectData.UniqueID) == false) 
        {
            if (currentSceneData.AddedTravelObjectDatas.Find(s => s.UniqueID == travelObjectData.UniqueID) == null &&
                persistentData.ObjectsOnSidewalk.Find(s => s.UniqueID == travelObjectData.UniqueID) == null) 
            {
                RemovedObjects.Remove(travelObjectData);
            }
            return;
        }

        if (AllObjectsInScene[travelObjectData.UniqueID].itemData == null) 
        {
            Debug.LogWarning("itemData for " + travelObjectData.UniqueID + " in AllObjectsInScene is null");
            return;
        }
            
        if ((AllObjectsInScene[travelObjectData.UniqueID].itemData is DraggableItemData) == false) 
        {
            Debug.LogWarning("itemData for " + travelObjectData.UniqueID + " is not a DraggableItemData: " + 
                AllObjectsInScene[travelObjectData.UniqueID].itemData);
            return;
        }

        DraggableItemData itemData = (DraggableItemData)AllObjectsInScene[travelObjectData.UniqueID].itemData;
        // Unity's bool conversion on a component is also false for an already destroyed object.
        if (itemData) 
        {
            AllDraggableObjectsInScene.Remove(itemData);
            AllObjectsInScene.Remove(itemData.uniqueID);
            SafelyDestroyItem(itemData);
        }
    }

    /// <summary>
    /// Destroying a GameObject also destroys its children, so nested DraggableItems are detached to
    /// the scene root first and survive. Animations are cancelled and any light source is
    /// unregistered from LightManager before the destroy, which Unity carries out at the end of the
    /// frame.
    /// </summary>
    private void SafelyDestroyItem(ItemData itemData) {
        // Stop any animations
        if (itemData.gameObject.GetComponent<DraggableItem>() != null) 
        {
            itemData.gameObject.GetComponent<DraggableItem>().CancelAllAnimations();
        }

        foreach (DraggableItem childItem in itemData.gameObject.GetComponentsInChildren<DraggableItem>()) 
        {
            if (childItem == itemData.gameObject.GetComponent<DraggableItem>()) 
            {
                continue;
            }
            childItem.gameObject.transform.parent = null;
        }

        if (itemData.gameObject.GetComponent<LightSource>() != null && LightManager.Instance != null) 
        {
            LightManager.Instance.removeLight(itemData.gameObject.GetComponent<LightSource>());
        }
        Destroy(itemData.gameObject);
    }

    /// <summary>
    /// Saves the scene and writes the file before leaving. If anything throws, the whole save is
    /// reset to an empty one instead.
    /// </summary>
    public void OnLeaveScene()
    {
        try
        {
            SaveDataForObjectsInScene();
            persistentData.Save(path);
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to save data for objects in scene: " + e);
            ClearPersistentData();
        }
    }
    
    /// <summary>
    /// Replaces the save with an empty PersistentData at the current version and writes it to path,
    /// so HasBeenInitialized() and the next setup both see that empty state.
    /// </summary>
    public void ClearPersistentData() {
        Debug.Log("Clear persistent data");
        persistentData = new PersistentData();
        persistentData.VersionNumber = currentVersionNumber;
        persistentData.Save(path);
    }

    /// <summary>
    /// Applies each item's record in group order: scene draggables, saved statics, then sidewalk
    /// items.
    /// </summary>
    private void LoadDataForObjectsInScene()
    {
        foreach (DraggableItemData itemData in AllDraggableObjectsInScene)
        {
            LoadDataForItem(itemData);
        }
        foreach (ItemData itemData in StaticObjectsInScene)
        {
            LoadDataForItem(itemData);
        }
        foreach (DraggableItemData itemData in ObjectsOnSidewalk)
        {
            LoadDataForItem(itemData);
        }
    }

    /// <summary>
    /// Pushes the item's record (tod) onto the live object: parent, local position, combinedFrom
    /// and component flags. Characters listed in this room's CharactersWithItemsInScene use that
    /// entry as their record instead. Null items and unregistered ids are logged and skipped.
    /// </summary>
    private void LoadDataForItem(ItemData itemData)
    {
        if (itemData == null)
        {
            Debug.LogError("Error! ItemData is null!");
            return;
        }

        if (AllObjectsInScene.ContainsKey(itemData.uniqueID) == false)
        {
            Debug.LogError("Error! " + itemData.uniqueID + " doesn't exist in AllObjectsInScene");
            return;
        }

        ItemInScene itemInScene = AllObjectsInScene[itemData.uniqueID];

        // Handle special case for characters
        if (currentSceneData.CharactersWithItemsInScene.Find(s => s.UniqueID == itemData.uniqueID) != null)
        {
            // The room's character entry replaces the tod. Texture paths are then reconciled, so a
            // non-empty saved path wins and an empty one is filled from the live item.
            itemInScene.tod = currentSceneData.CharactersWithItemsInScene.Find(s => s.UniqueID == itemData.uniqueID);

            if (itemInScene.tod.TexturePath != null && itemInScene.tod.TexturePath != string.Empty)
            {
                itemData.texturePath = itemInScene.tod.TexturePath;
            }
            else
            {
                itemInScene.tod.TexturePath = itemData.texturePath;
            }

            if (itemData.gameObject.GetComponent<SpriteRenderer>() != null)
            {
                if (itemData.texturePath == null || itemData.texturePath == string.Empty)
                {
                    Debug.LogError("TexturePath for " + itemData.gameObject.name + " is null! (In LoadDataForItem)");
                }
            }
        }

        // An item with no saved record yet gets one built from its current state, so the steps
        // below leave its parent and position as they are.
        if (itemInScene.tod == null)
        {
            itemInScene.tod = CreateTravelObjectDataForItemData(itemData);
        }

        // Set parent
        if (itemInScene.tod.Parent != null && itemInScene.tod.Parent.Length > 0)
        {
            // Parent is a unique id looked up in AllObjectsInScene, so the parent must be
            // registered before this runs. Position is set after parenting, so the saved
            // coordinates are local to that parent.
            if (AllObjectsInScene.ContainsKey(itemInScene.tod.Parent))
            {
                itemData.transform.parent = AllObjectsInScene[itemInScene.tod.Parent].itemData.transform;
            }
            else
            {
                Debug.LogError(itemInScene.tod.Parent + " doesn't exist in AllObjectsInScene");
            }
        }
        else
        {
            Debug.LogError(itemInScene.tod.UniqueID + " doesn't have a parent!");
        }

        // Set position
        itemData.transform.localPosition = new Vector3(itemInScene.tod.xPos, itemInScene.tod.yPos, itemInScene.tod.zPos);

        // Set combined from
        if (itemData is DraggableItemData)
        {
            ((DraggableItemData)itemData).combinedFrom.Clear();
            // The record stores combinedFrom flat, two strings per source, so pairs are rebuilt in
            // steps of two. For example, [Cup_1, Restaurant, Tea_2, Park] gives [Cup_1,
            // Restaurant] and [Tea_2, Park].
            for (int i = 0; i < itemInScene.tod.CombinedFrom.Count; i += 2)
            {
                List<string> list = new List<string>();
                list.Add(itemInScene.tod.CombinedFrom[i]);
                list.Add(itemInScene.tod.CombinedFrom[i + 1]);
                ((DraggableItemData)itemData).combinedFrom.Add(list);
            }

            if (((DraggableItemData)itemData).combinedFrom.Count > 2)
            {
                Debug.LogError("ERROR!!!! Combined from list is too long for " + itemData.uniqueID);
            }
        }

        // Set misc data flags
        if (itemData.gameObject.GetComponent<Character>() != null)
        {
            // Flags are restored only for components the object has; SaveData writes the same
            // fields back.
            itemData.gameObject.GetComponent<Character>().isSleeping = itemInScene.tod.IsSleeping;
            itemData.gameObject.GetComponent<Character>().isSittingDown = itemInScene.tod.IsSittingDown;
        }

        if (itemData.gameObject.GetComponent<BaseToggleSprite>() != null)
        {
            itemData.gameObject.GetComponent<BaseToggleSprite>().hasBeenToggled = itemInScene.tod.AnimationHasBeenToggled;
            if (itemData.gameObject.GetComponent<TappableDoorItem>() != null)
            {
                // A door's open state follows the toggle flag, and its collider is refreshed to
                // match.
                itemData.gameObject.GetComponent<TappableDoorItem>().isOpen = itemData.gameObject.GetComponent<BaseToggleSprite>().hasBeenToggled;
                itemData.gameObject.GetComponent<TappableDoorItem>().setDoorCollider();
            }
        }

        if (itemData.gameObject.GetComponent<DraggableGift>() != null)
        {
            itemData.gameObject.GetComponent<DraggableGift>().hasBeenUnwrapped = itemInScene.tod.UnwrappedGift;
        }

        if (itemData.gameObject.GetComponent<LightSource>() != null)
        {
            itemData.gameObject.GetComponent<LightSource>().currentBrightness = itemInScene.tod.CurrentBrightness;
        }

        if (itemData.gameObject.GetComponent<BlinkingTappableLamp>() != null)
        {
            itemData.gameObject.GetComponent<BlinkingTappableLamp>().hasBeenFixed = itemInScene.tod.LightHasBeenFixed;
        }

        if (itemData.gameObject.GetComponent<DrinkContainerSurface>() != null)
        {
            itemData.gameObject.GetComponent<DrinkContainerSurface>().numberOfDrinkServings = itemInScene.tod.NumberOfDrinkServings;
        }

        if (itemData.gameObject.GetComponent<DrinkContainerSurface>() != null)
        {
            itemData.gameObject.GetComponent<DrinkContainerSurface>().liquidColor = new Color(itemInScene.tod.LiquidColorR, 
                itemInScene.tod.LiquidColorG, itemInScene.tod.LiquidColorB, itemInScene.tod.LiquidColorA);
        }

        if (itemData.gameObject.GetComponent<GeneralItem>() != null)
        {
            itemData.gameObject.GetComponent<GeneralItem>().isCooked = itemInScene.tod.IsCooked;
        }
    }

	// Save any changes in the scene's items so that they stay there when we enter the scene again
	private void SaveDataForObjectsInScene()
	{
        // currentSceneData is null before setup, and for a fresh handler in the Map scene; nothing
        // is saved then.
        if (currentSceneData == null)
        {
            return;
        }

        // Stores the camera x that SetupHandler restores on the next visit.
        currentSceneData.CameraPosition = Camera.main.transform.position.x;

        foreach (DraggableItemData itemData in AllDraggableObjectsInScene)
        {
            if (itemData.gameObject.GetComponent<DraggableItem>() != null) 
            {
                itemData.gameObject.GetComponent<DraggableItem>().CancelAllAnimations();
            }
        }

		// Button trigger hack, to save all characters with items - this is not handled in OnAddedToSideWalk/OnRemovedFromSideWalk
        // since that's handled with buttonTrigger collider triggers
		currentSceneData.CharactersWithItemsInScene.Clear();
		// GetComponentsInChildren(true) includes the character itself and any inactive children,
		// so the character and everything it carries are each recorded. Characters not held by
		// another character are reparented to the sidewalk surface.
		foreach (DraggableItemData itemData in AllDraggableObjectsInScene)
		{
			// Add any children with draggable components
            if (itemData.gameObject.GetComponent<DraggableCharacter>() != null)
            {
    			foreach (DraggableItemData childItemdata in itemData.gameObject.GetComponentsInChildren<DraggableItemData>(true)) 
                {
                    TravelObjectData child = CreateTravelObjectDataForItemData(childItemdata);

                    currentSceneData.CharactersWithItemsInScene.Add(child);

                    // Fix parents
                    if (childItemdata.gameObject.GetComponent<DraggableCharacter>() != null)
                    {
                        if (childItemdata.gameObject.transform.parent == null || childItemdata.gameObject.transform.parent.GetComponent<DraggableCharacter>() == null) 
                        {
                            childItemdata.gameObject.transform.parent = sidewalkSurface.transform;
                        }
                    }
                }
            }
		}
		// Each recorded character or carried item moves from the scene's draggables to
		// ObjectsOnSidewalk, so it is saved in the shared sidewalk list.
		// MoveCharactersFromSidewalkToRoom brings back the ones listed for this room on the next
		// visit.
		foreach (TravelObjectData tod in currentSceneData.CharactersWithItemsInScene)
		{
            if (AllObjectsInScene.ContainsKey(tod.UniqueID) == false) 
            {
                Debug.LogError("ERROR! " + tod.UniqueID + " doesn't exist in AllObjectsInScene");
                continue;
            }

            AllDraggableObjectsInScene.Remove((DraggableItemData)AllObjectsInScene[tod.UniqueID].itemData);

            ObjectsOnSidewalk.Add((DraggableItemData)AllObjectsInScene[tod.UniqueID].itemData);
		}

		// Create draggable and static objects from scratch each time we exit the scene
		currentSceneData.DraggableObjectsInScene.Clear();
        // All lists are rebuilt from scratch. The persistent sidewalk list is shared by every
        // scene, so this scene's ObjectsOnSidewalk becomes the whole sidewalk content.
        currentSceneData.StaticObjectsInScene.Clear();

        currentSceneData.AddedTravelObjectDatas.Clear();
        currentSceneData.RemovedTravelObjectDatas.Clear();

        persistentData.ObjectsOnSidewalk.Clear();

		// SaveDataForObject updates the record already held in AllObjectsInScene in place, so the
		// scene lists, the added list and the dictionary share the same record objects.
		foreach (DraggableItemData itemData in AllDraggableObjectsInScene)
		{
            TravelObjectData tod = SaveDataForObject(itemData);
			currentSceneData.DraggableObjectsInScene.Add(tod);
		}

        foreach (ItemData itemData in StaticObjectsInScene)
        {
            TravelObjectData tod = SaveDataForObject(itemData);
            currentSceneData.StaticObjectsInScene.Add(tod);
        }

        // Save added objects
        foreach (string uniqueId in AddedObjects)
        {
            // Added items are written from their stored records, which are the same objects
            // updated above when the item is also a scene draggable.
            if (AllObjectsInScene.ContainsKey(uniqueId) == false) 
            {
                Debug.LogError("ERROR! " + uniqueId + " doesn't exist in AllObjectsInScene");
                continue;
            }

            TravelObjectData tod = AllObjectsInScene[uniqueId].tod;
            currentSceneData.AddedTravelObjectDatas.Add(tod);
        }

        // Save removed objects
        foreach (TravelObjectData tod in RemovedObjects)
        {
            // Duplicate ids in RemovedObjects are written only once.
            if (currentSceneData.RemovedTravelObjectDatas.Find(s => s.UniqueID == tod.UniqueID) == null)
            {
                currentSceneData.RemovedTravelObjectDatas.Add(tod);
            }
        }

		// Save objects on sidewalk
		foreach (DraggableItemData itemData in ObjectsOnSidewalk)
		{
            // Sleeping and sitting flags are cleared for sidewalk entries, so the sidewalk never
            // stores a character in either state.
            TravelObjectData tod = SaveDataForObject(itemData);
			tod.IsSleeping = false;
			tod.IsSittingDown = false;
			persistentData.ObjectsOnSidewalk.Add(tod);
		}
	}

    /// <summary>
    /// Copies the live item's state into tod and returns it, or returns null without writing if the
    /// item or its GameObject is null. Position is local to the parent. Parent is the parent's
    /// unique id, or empty when the parent has no ItemData. For draggables, combinedFrom pairs are
    /// flattened into CombinedFrom two strings at a time.
    /// </summary>
    private TravelObjectData SaveData(ItemData itemData, TravelObjectData tod) 
    {
        if (itemData == null) 
        {
            Debug.LogError("ERROR! ItemData for " + tod.UniqueID + " is null");
            return null;
        }

        if (itemData.gameObject == null) 
        {
            Debug.LogError("ERROR! GameObject for " + itemData.uniqueID + " is null");
            return null;
        }

        tod.xPos = itemData.transform.localPosition.x;
        tod.yPos = itemData.transform.localPosition.y;
        tod.zPos = itemData.transform.localPosition.z;
        tod.Name = itemData.gameObject.name;
        tod.UniqueID = itemData.uniqueID;

        if (itemData.gameObject.GetComponent<SpriteRenderer>() != null)
        {
            if (itemData.texturePath == null || itemData.texturePath == string.Empty)
            {
                Debug.LogError("ERROR! TexturePath for " + itemData.gameObject.name + " is null! (In SaveData)");
            }           
        }

        tod.TexturePath = itemData.texturePath;
        if (itemData.transform.parent && itemData.transform.parent.gameObject.GetComponent<ItemData>())
        {
            tod.Parent = itemData.transform.parent.gameObject.GetComponent<ItemData>().uniqueID;
        }
        else
        {
            tod.Parent = string.Empty;
        }

        if (itemData.gameObject.GetComponent<Character>() != null)
        {
            tod.IsSleeping = itemData.gameObject.GetComponent<Character>().isSleeping;
            tod.IsSittingDown = itemData.gameObject.GetComponent<Character>().isSittingDown;
        }

        if (itemData.gameObject.GetComponent<BaseToggleSprite>() != null)
        {
            tod.AnimationHasBeenToggled = itemData.gameObject.GetComponent<BaseToggleSprite>().hasBeenToggled;
        }

        if (itemData.gameObject.GetComponent<DraggableGift>() != null)
        {
            tod.UnwrappedGift = itemData.gameObject.GetComponent<DraggableGift>().hasBeenUnwrapped;
        }

        if (itemData.gameObject.GetComponent<LightSource>() != null)
        {
            // A FadableLightSource contributes GetTargetBrightness() rather than its
            // currentBrightness field.
            if (itemData.gameObject.GetComponent<FadableLightSource>() != null)
            {
                tod.CurrentBrightness = itemData.gameObject.GetComponent<FadableLightSource>().GetTargetBrightness();
            }
            else
            {
                tod.CurrentBrightness = itemData.gameObject.GetComponent<LightSource>().currentBrightness;
            }
        }

        if (itemData.gameObject.GetComponent<BlinkingTappableLamp>() != null)
        {
            tod.LightHasBeenFixed = itemData.gameObject.GetComponent<BlinkingTappableLamp>().hasBeenFixed;
        }

        if (itemData.gameObject.GetComponent<DrinkContainerSurface>() != null)
        {
            tod.NumberOfDrinkServings = itemData.gameObject.GetComponent<DrinkContainerSurface>().numberOfDrinkServings;
        }

        if (itemData.gameObject.GetComponent<DrinkContainerSurface>() != null)
        {
            tod.LiquidColorR = itemData.gameObject.GetComponent<DrinkContainerSurface>().liquidColor.r;
            tod.LiquidColorG = itemData.gameObject.GetComponent<DrinkContainerSurface>().liquidColor.g;
            tod.LiquidColorB = itemData.gameObject.GetComponent<DrinkContainerSurface>().liquidColor.b;
            tod.LiquidColorA = itemData.gameObject.GetComponent<DrinkContainerSurface>().liquidColor.a;
        }

        if (itemData.gameObject.GetComponent<GeneralItem>() != null)
        {
            tod.IsCooked = itemData.gameObject.GetComponent<GeneralItem>().isCooked;
        }

        if (itemData is DraggableItemData)
        {
            tod.PrefabPath = ((DraggableItemData)itemData).prefabPath;
            tod.OriginalScene = ((DraggableItemData)itemData).originalScene;
            // Cleared first, so repeated saves into the same record do not pile up pairs.
            tod.CombinedFrom.Clear();
            foreach (List<string> combined in ((DraggableItemData)itemData).combinedFrom)
            {
                tod.CombinedFrom.Add(combined[0]);
                tod.CombinedFrom.Add(combined[1]);
            }

            if (((DraggableItemData)itemData).combinedFrom.Count > 2) 
            {
                Debug.LogError("ERROR!!!! Combined from list is too long for " + itemData.uniqueID);
            }
        }

        return tod;
    }

    // Save travel data for an item, based on its unique id
    private TravelObjectData SaveDataForObject(ItemData itemData)
    {
        // Writes into the record already held for the id, unlike
        // CreateTravelObjectDataForItemData, which builds a new one. An unregistered id logs an
        // error and yields null.
        if (AllObjectsInScene.ContainsKey(itemData.uniqueID) == false) 
        {
            Debug.LogError("Error! " + itemData.uniqueID + " doesn't exist in AllObjectsInScene");
            return null;
        }

        TravelObjectData tod = AllObjectsInScene[itemData.uniqueID].tod;

        SaveData(itemData, tod);

        return tod;
    }

	// Gather initial data from the unity object
	private void CreateInitialDataForObjectsInScene()
	{
		// Runs on a scene's first visit. Every draggable and saved static gets a fresh record from
		// its current state. Draggables inside a character are listed as this room's
		// characters-with-items and take this scene as their origin, unless another scene already
		// lists them or this scene has removed them.
		currentSceneData.CharactersWithItemsInScene.Clear();
		foreach (DraggableItemData itemData in AllDraggableObjectsInScene)
		{
			currentSceneData.DraggableObjectsInScene.Add(CreateTravelObjectDataForItemData(itemData));

			// If this object is a character, save any draggable item components in the same scene, because they are handled differently than OnAddedToSidewalk
			// OnAddedToSideWalk is only handled on the root object, in this case we have to handle them.
			if (itemData.gameObject.GetComponent<DraggableCharacter>() != null)
			{
				// GetComponentsInChildren(true) includes the character itself and its inactive
				// children.
				foreach (DraggableItemData childItemData in itemData.gameObject.GetComponentsInChildren<DraggableItemData>(true)) 
                {
                    // found marks an item already claimed by another room or removed here; such
                    // items are not listed for this room.
                    bool found = false;
                    foreach (SceneData sceneData in persistentData.SceneDatas)
                    {
                        if (sceneData == currentSceneData) 
                        {
                            continue;
                        }

                        if (sceneData.CharactersWithItemsInScene.Find(s => s.UniqueID == childItemData.uniqueID) != null)
                        {
                            found = true;
                            break;
                        }
                    }

                    // Check if the item was removed from scene
                    if (currentSceneData.RemovedTravelObjectDatas.Find(s => s.UniqueID == childItemData.uniqueID) != null)
                    {
                        found = true;
                        continue;                        
                    }

                    if (found)
                    {
                        continue;
                    }

					TravelObjectData childTod = CreateTravelObjectDataForItemData(childItemData);
                    childTod.OriginalScene = currentSceneData.SceneName;
                    childItemData.originalScene = currentSceneData.SceneName;
					currentSceneData.CharactersWithItemsInScene.Add(childTod);
				}
			}
		}

        foreach (ItemData itemData in StaticObjectsInScene)
        {
            currentSceneData.StaticObjectsInScene.Add(CreateTravelObjectDataForItemData(itemData));
        }
	}

	// Gather initial data for objects on sidewalk
	private void CreateInitialDataForObjectsOnSidewalk()
	{   
		// Characters
		string[] characters =
		{
			"Anton",
			"Baby",
			"Bebis",
			"Beric",
			"Bo",
			"Dohanna",
			"Fanna",
			"Gomez",
			"Havanna",
			"Kalinka",
			"Kenta",
			"LilRiff",
			"Maki",
			"Mick",
			"MrWiz",
			"Nebula",
			"Nova",
			"StikkFigga",
			"Toppy",
			"Vera",
			"WoaMiao",
            "Pablo",
            "Mia",
            "Hisa"
		};

		// Hats
		string[] hats =
		{
			"None",
			"None",
			"None",
			"Beric_Hat",
			"Store_Hat",
			"Police_Hat",
			"Fanna_Hat",
			"Gomez_Hat",
			"Havanna_Hat",
			"None",
			"Kenta_Hat",
			"LilRiff_Hat",
			"Maki_Hat",
			"None",
			"MrWiz_Hat",
			"Chef_Hat",
			"None",
			"StikkFigga_Hat",
			"None",
			"None",
			"None",
            "None",
			"None",
            "IceCream_Hat"
		};

        // Hats that use Hats_1 texture
        List<string> Hats_1 = new List<string>(new string[] 
        {
            "Bo_FlowerCrown",
            "Chef_Hat",
            "Cylinder_Hat",
            "Detective_Hat",
            "Fanna_Hat",
            "Gomez_Hat",
            "Kenta_Hat",
            "MrWiz_Hat",
            "Mick_Hat",
            "Party_Hat_1",
            "StikkFigga_Hat",
            "Store_Hat"
        });
        // Hats that use Hats_2 texture
        List<string> Hats_2 = new List<string>(new string[] 
        {
            "Andy_Wig",
            "Braids_Wig",
            "LilRiff_Hat",
            "Havanna_Hat",
            "Punk_Wig",
            "Sherlock_Hat",
            "Crown"
        });
        // Hats that use Hats_3 texture 
        List<string> Hats_3 = new List<string>(new string[] 
        {
            "Beric_Hat",
            "Floppy_Hat",
            "IceCream_Hat",
            "Party_Hat_2",
            "Rainbow_Afro_Wig",
            "Police_Hat",
            "Maki_Hat",
            "Newspaper_Hat",
            "Vera_HairBow"
        });

		// Create all characters
		foreach (string character in characters)
		{
			// characters and hats are parallel arrays: hats[i] is worn by characters[i], and None
			// means no hat. Each character gets a sidewalk record at local origin under
			// SidewalkSurface, with origin Sidewalk and id Character_<name>. For example, Anton
			// gets prefab Assets/Resources/Prefabs/Characters/Anton and texture
			// Graphics/Characters/Anton_SUFFIX/Character_Anton.
			TravelObjectData tod = new TravelObjectData();
			tod.xPos = 0.0f;
			tod.yPos = 0.0f;
			tod.zPos = 0.0f;
			tod.Name = character;
			tod.PrefabPath = "Assets/Resources/Prefabs/Characters/" + character;
			tod.TexturePath = "Graphics/Characters/" + character + "_SUFFIX/Character_" + character;
			tod.OriginalScene = "Sidewalk";
			tod.UniqueID = "Character_" + character;
			tod.Parent = "SidewalkSurface";
			persistentData.ObjectsOnSidewalk.Add(tod);
		}

		// Create all hats
		for (int i = 0; i < hats.Length; i++)  
        {
            string hat = hats[i];
            // Hat i belongs to character i. For example, index 4 pairs Store_Hat with Bo, giving
            // id Accessory_Store_Hat, Parent Character_Bo_Head, texture
            // Graphics/Accessories/Hats_SUFFIX/Hats_1 and origin Store.
            if (hat == "None")
            {
                continue;
            }

			string prefabPath = "Assets/Resources/Prefabs/Accessories/" + hat;
			TravelObjectData tod = new TravelObjectData();

			tod.xPos = 0.0f;
			tod.yPos = 0.0f;
			tod.zPos = 0.0f;
			tod.Name = hat;
			tod.PrefabPath = prefabPath;
            tod.TexturePath = "Graphics/Accessories/Hats_SUFFIX/";
            // A hat found in none of the three lists keeps the folder path ending in Hats_SUFFIX/.
            if (Hats_1.Contains(hat)) 
            {
                tod.TexturePath += "Hats_1";
            }
            else if (Hats_2.Contains(hat)) 
            {
                tod.TexturePath += "Hats_2";
            }
            else if (Hats_3.Contains(hat)) 
            {
                tod.TexturePath += "Hats_3";
            }
			tod.UniqueID = "Accessory_" + hat;
			tod.Parent = "Character_" + characters[i] + "_Head";
			// These three characters carry their hat on the Body child instead of the Head.
			if (characters[i] == "StikkFigga" || characters[i] == "MrWiz" || characters[i] == "WoaMiao") {
				tod.Parent = "Character_" + characters[i] + "_Body";
			}

            // A hat matching none of these checks keeps the OriginalScene a new TravelObjectData
            // starts with.
            if (hat == "Beric_Hat") 
            {
                tod.OriginalScene = "PoliceStation";
            }
            if (hat == "Store_Hat") 
            {
                tod.OriginalScene = "Store";
            }
            if (hat == "Police_Hat") 
            {
                tod.OriginalScene = "PoliceStation";
            }
            if (hat == "Fanna_Hat") 
            {
                tod.OriginalScene = "FamilyHome";
            }
            if (hat == "Havanna_Hat") 
            {
                tod.OriginalScene = "HavannasRoom";
            }
            if (hat == "Kenta_Hat") 
            {
                tod.OriginalScene = "Store";
            }
            if (hat == "LilRiff_Hat") 
            {
                tod.OriginalScene = "FamilyHome";
            }
            if (hat == "Maki_Hat") 
            {
                tod.OriginalScene = "ParkWithLake";
            }
            if (hat == "MrWiz_Hat") 
            {
                tod.OriginalScene = "PoliceStation";
            }
            if (hat == "Chef_Hat") 
            {
                tod.OriginalScene = "Restaurant";
            }
            if (hat == "StikkFigga_Hat") 
            {
                tod.OriginalScene = "HavannasRoom";
            }
            if (hat == "Gomez_Hat") 
            {
                tod.OriginalScene = "Restaurant";
            }
            if (hat == "IceCream_Hat") 
            {
                tod.OriginalScene = "ParkWithLake";
            }

			// Hat records join the same shared sidewalk list as the characters, after all of them.
			persistentData.ObjectsOnSidewalk.Add(tod);
		}
	}

    /// <summary>
    /// Builds a new record from the item's current state. For a null item, SaveData returns null,
    /// but this method still returns the new record, left unfilled.
    /// </summary>
    private TravelObjectData CreateTravelObjectDataForItemData(ItemData item)
    {
        TravelObjectData tod = new TravelObjectData();
        SaveData(item, tod);
        return tod;
    }

    /// <summary>
    /// Registers every active ItemData found by FindObjectsOfType. Each DraggableItemData goes to
    /// the draggable list, and other ItemData only when shouldBeSaved, yet every item gets a
    /// dictionary entry with a null tod. A duplicate id is logged and keeps the first entry, though
    /// the item still joins its list.
    /// </summary>
    private void SetupAllObjectsInSceneDictionary()
    {
        AllObjectsInScene = new Dictionary<string, ItemInScene>();
        AllDraggableObjectsInScene = new List<DraggableItemData>();
        StaticObjectsInScene = new List<ItemData>();

        ItemData[] itemArray = (UnityEngine.Object.FindObjectsOfType(typeof(ItemData)) as ItemData[]);
        foreach (ItemData itemData in itemArray)
        {
            if (itemData is DraggableItemData)
            {
                AllDraggableObjectsInScene.Add((DraggableItemData)itemData);
            }
            else if (itemData.shouldBeSaved)
            {
                StaticObjectsInScene.Add(itemData);
            }

            if (AllObjectsInScene.ContainsKey(itemData.uniqueID)) 
            {
                Debug.LogError(itemData.uniqueID + " already exists");
                continue;
            }

            ItemInScene itemInScene = new ItemInScene();
            itemInScene.itemData = itemData;
            AllObjectsInScene.Add(itemData.uniqueID, itemInScene);
        }
    }

	// Called from item removed or spawned with DraggableItemData, draggable scripts handle the logic to send the data here
	public void ThrewAwayItem(DraggableItem item)
	{
		// Check if this object has any children that are draggable
		// This scenario applies to characters only
		// The root draggable object is handled in HandleObjectSceneAddition/HandleObjectSceneRemoval since we have easy access there
		foreach (DraggableItemData childData in item.gameObject.GetComponentsInChildren<DraggableItemData>()) 
		{
            // GetComponentsInChildren also returns the item's own component, so the item itself is
            // handled along with its children. Gifts are removed for good; everything else can
            // spawn again.
            bool shouldSpawnAgain = true;
            if (childData.gameObject.GetComponent<DraggableGift>() != null) {
                shouldSpawnAgain = false;
            }

			HandleObjectSceneRemoval(childData, shouldSpawnAgain);
		}
	}

    public void OnAddedToSidewalk(DraggableItem draggableItem)
    {
        GameObject item = draggableItem.gameObject;

        // Nothing happens if the item has no DraggableItemData or an item with the same id is
        // already on the sidewalk, so a second call for the same item records nothing.
        if (item.GetComponent<DraggableItemData>() == null) 
        {
            Debug.LogError("ERROR! DraggableItemData for " + item.name + "is null in OnAddedToSidewalk");
            return;
        }

        foreach (DraggableItemData itemData in ObjectsOnSidewalk)
        {
            if (itemData == null) 
            {
                Debug.LogError("Item in ObjectsOnSidewalk is null!");
            }
            else if (itemData.uniqueID == item.GetComponent<DraggableItemData>().uniqueID)
            {
                return;
            }
        }

        // The item and everything it carries, inactive children included, depart the scene one by
        // one.
        foreach (DraggableItemData itemData in item.GetComponentsInChildren<DraggableItemData>(true)) 
        {
			HandleObjectSceneDeparture(itemData);
        }
    }

    public void OnRemovedFromSidewalk(DraggableItem draggableItem)
    {
        GameObject item = draggableItem.gameObject;

        // Only active children are handled here, since GetComponentsInChildren without true skips
        // inactive ones. Each arrives in this scene, and any other scene that still lists it as a
        // character-with-item forgets it, together with its added record there, so it is not
        // restored in two rooms.
        foreach (DraggableItemData itemData in item.GetComponentsInChildren<DraggableItemData>()) 
        {
            HandleObjectSceneArrival(itemData);

            // Make sure scene datas don't save this object at the wrong scene, this could happen due to the save flow
            foreach (SceneData sceneData in persistentData.SceneDatas)
            {
                if (sceneData == currentSceneData) 
                {
                    continue;
                }

                if (sceneData.CharactersWithItemsInScene.Find(s => s.UniqueID == itemData.uniqueID) != null)
                {
                    sceneData.CharactersWithItemsInScene.Remove(sceneData.CharactersWithItemsInScene.Find(s => s.UniqueID == itemData.uniqueID));

                    if (sceneData.AddedTravelObjectDatas.Find(s => s.UniqueID == itemData.uniqueID) != null) 
                    {
                        sceneData.AddedTravelObjectDatas.Remove(sceneData.AddedTravelObjectDatas.Find(s => s.UniqueID == itemData.uniqueID));
                    }
                }
            }
        }
    }

    void OnApplicationQuit()
    {
        try
        {
            // The same save as OnLeaveScene, run when the application quits; a failure resets the
            // save.
            SaveDataForObjectsInScene();
            persistentData.Save(path);
        }
        catch (Exception e)
        {
            Debug.LogError("ERROR: Caught exception when trying to save: " + e);
            ClearPersistentData();
        }
    }

    public bool HasBeenInitialized() 
    {
        if (persistentData == null) 
        {
            // False when no save has been loaded yet in this run.
            return false;
        }
        return persistentData.HasBeenInitialized;
    }
}
