/*
 * Builds a level and runs a round. On Start it preloads and generates the floor and background
 * tracks, places students on random floor slots, places obstacles band by band along x, resets
 * every actor and raises gravity until the manager is destroyed. On each unpaused frame it
 * advances the timer, shows the main character's detection ratio, loads the losing scene after a
 * kill, and activates only obstacles and students near the camera in x. Escape resets the round; G
 * regenerates the level and then resets. Generation must come before ResetGame, because the reset
 * walks the lists that generation fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ATPGameManager : GameManager
{
  public ATPCamera MainCamera;
  public ATPMainCharacter MainCharacter;
  public ATPLibrarian Librarian;

  public GameObject ObstaclesObject;
  public GameObject FloorsObject;
  public GameObject StudentsObject;

  public List<Obstacle> ObstaclePrefabs = new List<Obstacle>();
  /// <summary>
  /// Also controls when AddPath asks each generator to finish with an end piece.
  /// </summary>
  public int PathCount = 5;

  public List<GameObject> StudentPrefabs = new List<GameObject>();
  public int StudentCount = 10;

  /// <summary>
  /// Each obstacle band is 39/ObstacleDensity wide, so the default 15 gives bands of 2.6 units,
  /// each holding at most one placement.
  /// </summary>
  public float ObstacleDensity = 15.0f;

  public TrackGenerator FloorGenerator;
  public TrackGenerator BackGroundGenerator;

  public UIFilledSprite DetectometerSprite;
  public UILabel TimeLabel;

  private Transform _cameraTransform;
  private float _timeElapsed;

  private List<Obstacle> _obstacles = new List<Obstacle>();
  private List<Floor> _floors = new List<Floor>();
  private List<ATPStudent> _students = new List<ATPStudent>();

  /// <summary>
  /// Physics.gravity is global, so the value before Start is kept and put back in OnDestroy.
  /// </summary>
  private Vector3 _oldGravity;


  public List<Obstacle> Obstacles
  {
    get
    {
      return _obstacles;
    }
  }


  public List<Floor> Floors
  {
    get
    {
      return _floors;
    }
  }


  public List<ATPStudent> Students
  {
    get
    {
      return _students;
    }
  }


  // Use this for initialization
  protected void Start()
  {
    _cameraTransform = MainCamera.transform;

    PreloadPaths();
    GeneratePath();
    ResetGame();

    _oldGravity = Physics.gravity;
    Physics.gravity = new Vector3(0, -20, 0);
  }


  protected void OnDestroy()
  {
    Physics.gravity = _oldGravity;
  }


  // Update is called once per frame
  protected override void Update()
  {
    if (GameFlowManager.IsPaused())
    {
      return;
    }

    base.Update();

    _timeElapsed += Time.deltaTime;

    // The fill is zero when the librarian has no record for the main character.
    ATPSuspect librarianSuspect = Librarian.GetSuspect(MainCharacter);

    if (librarianSuspect != null)
    {
      DetectometerSprite.fillAmount = librarianSuspect.DetectedRatio;
    }
    else
    {
      DetectometerSprite.fillAmount = 0.0f;
    }

    TimeLabel.text = string.Format("{0:0.00}", _timeElapsed);

    if (MainCharacter.Killed)
    {
      GameFlowManager.LoadScene("TempYouLose");
    }

    // Culling looks only at x distance: objects more than 14 units ahead of or behind the camera
    // are deactivated.
    float cullDistance = 14.0f;

    foreach (var obstacle in Obstacles)
    {
      obstacle.CachedGameObject.SetActive(Mathf.Abs(obstacle.CachedTransform.position.x - _cameraTransform.position.x) < cullDistance);
    }

    foreach (var student in Students)
    {
      // The student being thrown out, or already thrown out, is skipped so culling cannot
      // reactivate it after Kill has deactivated it.
      if (Librarian.CharacterToThrowOut != student && !student.Killed)
      {
        student.CachedGameObject.SetActive(Mathf.Abs(student.CachedTransform.position.x - _cameraTransform.position.x) < cullDistance);
      }
    }

    // GetKey is true on every frame the key is held, so the reset repeats for as long as Escape is
    // down.
    if (Input.GetKey(KeyCode.Escape))
    {
      ResetGame();
    }

    if (Input.GetKey(KeyCode.G))
    {
      GeneratePath();
      ResetGame();
    }
  }


  // -----------------------------------------------------------------
  // Functions
  // -----------------------------------------------------------------
  private void PreloadPaths()
  {
    BackGroundGenerator.PreloadLevel(false);
    FloorGenerator.PreloadLevel(false);
  }


  public void GeneratePath()
  {
    BackGroundGenerator.InitLevel(16777215, 0);
    FloorGenerator.InitLevel(16777215, 0);

    // The list is rebuilt from the newly spawned floors. AddStudents and AddObstacles read it,
    // which is why they run after the loop.
    _floors.Clear();

    for (int i = 0; i < PathCount; i++)
    {
      AddPath();
    }

    AddStudents();
    AddObstacles();
  }


  private void AddPath()
  {
    // With PathCount 5, the floor end is requested when the floor generator lists 4 elements, and
    // the background end once the background lists at least 2.
    if (FloorGenerator.PathElementsObjects.Count == PathCount - 1)
    {
      FloorGenerator.AddEndLevelAsSoonAsPossible();
    }

    if (BackGroundGenerator.PathElementsObjects.Count >= PathCount - 3)
    {
      BackGroundGenerator.AddEndLevelAsSoonAsPossible();
    }

    FloorGenerator.SpawnNextElement(false);

    // Counted after this spawn, so the background gains one element for every three floor
    // elements.
    if (FloorGenerator.PathElementsObjects.Count % 3 == 0)
    {
      BackGroundGenerator.SpawnNextElement(false);
    }

    // The newest element is last in the list. Elements without a Floor component are not tracked.
    var newFloorObject = FloorGenerator.PathElementsObjects[FloorGenerator.PathElementsObjects.Count - 1].GetComponent<Floor>();

    if (newFloorObject != null)
    {
      _floors.Add(newFloorObject);

      newFloorObject.GameManager = this;
      // ObjectIsFloorCollider compares against this owner to recognise floor collisions.
      newFloorObject.CollisionOwnerObject = FloorGenerator.gameObject;
      newFloorObject.FillSlots();
    }
  }


  private void AddStudents()
  {
    foreach (var student in Students)
    {
      Destroy(student.CachedGameObject);
    }

    // Destroy takes effect later, but the list is cleared right away, so the old students are
    // never reset or culled again.
    Students.Clear();

    List<SlotInfo> allSlots = new List<SlotInfo>();

    foreach (var floor in Floors)
    {
      allSlots.AddRange(floor.StudentSlots);
    }

    for (int i = 0; i < StudentCount; i++)
    {
      // The integer Range excludes its maximum. Removing the chosen slot keeps two students off
      // the same slot, so StudentCount must not exceed the slot total, or indexing an empty list
      // throws.
      int slotIndex = UnityEngine.Random.Range(0, allSlots.Count);

      AddStudent(allSlots[slotIndex]);

      allSlots.RemoveAt(slotIndex);
    }
  }


  private void AddStudent(SlotInfo slotInfo)
  {
    // The prefab is picked at random and must carry an ATPStudent component for the lines below.
    GameObject student = (GameObject)Instantiate(StudentPrefabs[UnityEngine.Random.Range(0, StudentPrefabs.Count)], slotInfo.Position, slotInfo.Rotation);

    student.transform.parent = StudentsObject.transform;

    var studentScript = student.GetComponent<ATPStudent>();
    studentScript.GameManager = this;

    Students.Add(studentScript);
  }


  private void AddObstacles()
  {
    foreach (var obstacle in Obstacles)
    {
      Destroy(obstacle.CachedGameObject);
    }

    Obstacles.Clear();

    // Bands start at x=0 and run up to 39 units past the last floor element.
    float trackEnd = FloorGenerator.PathElementsObjects[FloorGenerator.PathElementsObjects.Count - 1].transform.position.x + 39.0f;

    float bandStart = 0.0f, bandEnd = 0.0f;

    // Each band starts where the previous one ended. With trackEnd 5 and width 2.6 the bands are
    // [0,2.6], [2.6,5.2] and [5.2,7.8]; the loop stops once a processed band starts at or past
    // trackEnd.
    while (bandStart < trackEnd)
    {
      bandStart = bandEnd;
      bandEnd = bandEnd + 39.0f / ObstacleDensity;

      // The type list is rebuilt for every band. Types are tried in random order, and each one is
      // dropped after failing, so a band where no type fits stays empty.
      var typesArray = Enum.GetValues(typeof(Obstacle.ObstacleTypeMask)).Cast<Obstacle.ObstacleTypeMask>().ToList();

      bool added = false;

      while (!added && typesArray.Count > 0)
      {
        int selectedtypeIndex = UnityEngine.Random.Range(0, typesArray.Count);

        if (TryAddObstacle(typesArray[selectedtypeIndex], bandStart, bandEnd))
        {
          added = true;
        }
        else
        {
          typesArray.RemoveAt(selectedtypeIndex);
        }
      }
    }
  }


  /// <summary>
  /// Keeps the prefabs whose Type shares a bit with the requested type and tries them in random
  /// order. For each prefab it collects at most one zone position and at most one slot position,
  /// then picks one of them at random. A prefab with neither is dropped; the method returns false
  /// once none are left.
  /// </summary>
  private bool TryAddObstacle(Obstacle.ObstacleTypeMask type, float minX, float maxX)
  {
    var zones = FindInRangeZones(type, minX, maxX);
    var slots = FindInRangeSlots(type, minX, maxX);
    List<Obstacle> perfectFit = new List<Obstacle>();

    foreach (var obstacle in ObstaclePrefabs)
    {
      if ((obstacle.Type & type) != 0)
      {
        perfectFit.Add(obstacle);
      }
    }

    bool added = false;

    while (!added && perfectFit.Count > 0)
    {
      int randomIndex = UnityEngine.Random.Range(0, perfectFit.Count);

      List<Vector3> possibleSlots = new List<Vector3>();

      foreach (var zone in zones)
      {
        float oLeft, oRight;

        if (ObstacleFitsInZone(perfectFit[randomIndex], zone, minX, maxX, out oLeft, out oRight))
        {
          // x is random within the overlap of band and zone; z is random within plus or minus the
          // prefab's depth.
          possibleSlots.Add(new Vector3(UnityEngine.Random.Range(oLeft, oRight), 0, UnityEngine.Random.Range(-perfectFit[randomIndex].GetDepth() * 1.0f, perfectFit[randomIndex].GetDepth() * 1.0f)));
          break;
        }
      }

      foreach (var slot in slots)
      {
        if (ObstacleFitsInSlot(perfectFit[randomIndex], slot, minX, maxX))
        {
          possibleSlots.Add(slot.Position);
          break;
        }
      }

      added = possibleSlots.Count > 0;

      if (added)
      {
        var chosenPossibleSlot = possibleSlots[UnityEngine.Random.Range(0, possibleSlots.Count)];
        // Instantiate can yield several obstacle objects, and every one of them gets the manager
        // and is tracked for culling and reset.
        var obstacleInstances = perfectFit[randomIndex].Instantiate(ObstaclesObject.transform, chosenPossibleSlot);

        foreach (var obstacle in obstacleInstances)
        {
          obstacle.GameManager = this;
        }

        Obstacles.AddRange(obstacleInstances);
      }
      else
      {
        perfectFit.RemoveAt(randomIndex);
      }
    }

    return added;
  }


  private bool ObstacleFitsInZone(Obstacle obstaclePrefab, ObstacleZoneInfo obstacleInfo, float minX, float maxX, out float minPossibleX, out float maxPossibleX)
  {
    // The fit test uses the strict overlap of band and zone. A zone at x 10 with scale 4 covers
    // 8..12; with band 9..11.6 the overlap is 2.6, so an obstacle 2 wide fits.
    float obstacleHSize = obstaclePrefab.GetExtentRight() - obstaclePrefab.GetExtentLeft();

    float oLeft = obstacleInfo.Position.x - obstacleInfo.Scale.x / 2.0f;
    float oRight = obstacleInfo.Position.x + obstacleInfo.Scale.x / 2.0f;

    minPossibleX = Mathf.Max(minX, oLeft);
    maxPossibleX = Mathf.Min(maxX, oRight);

    return maxPossibleX - minPossibleX > obstacleHSize;
  }


  private bool ObstacleFitsInSlot(Obstacle obstaclePrefab, ObstacleSlotInfo obstacleInfo, float minX, float maxX)
  {
    // The obstacle is placed at the slot's x and must lie fully inside the band. A slot at 10 with
    // extents -1..1 and band 9..11.6 passes, because 9>=9 and 11<=11.6.
    return obstacleInfo.Position.x + obstaclePrefab.GetExtentLeft() >= minX && obstacleInfo.Position.x + obstaclePrefab.GetExtentRight() <= maxX;
  }


  private List<ObstacleZoneInfo> FindInRangeZones(Obstacle.ObstacleTypeMask obstacleType, float minX, float maxX)
  {
    List<ObstacleZoneInfo> returnedValues = new List<ObstacleZoneInfo>();

    foreach (var floor in Floors)
    {
      foreach (var zone in floor.ObstacleZones)
      {
        // A zone counts when its mask shares a bit with the type and its span overlaps the band,
        // with touching edges excluded.
        if ((zone.ObstacleMask & (int)obstacleType) != 0 && zone.Position.x - zone.Scale.x / 2.0f < maxX && zone.Position.x + zone.Scale.x / 2.0f > minX)
        {
          returnedValues.Add(zone);
        }
      }
    }

    return returnedValues;
  }


  private List<ObstacleSlotInfo> FindInRangeSlots(Obstacle.ObstacleTypeMask obstacleType, float minX, float maxX)
  {
    List<ObstacleSlotInfo> returnedValues = new List<ObstacleSlotInfo>();

    foreach (var floor in Floors)
    {
      foreach (var slot in floor.ObstacleSlots)
      {
        // The slot's x must lie strictly inside the band, so a slot sitting exactly on a band edge
        // is never chosen.
        if ((slot.ObstacleMask & (int)obstacleType) != 0 && slot.Position.x < maxX && slot.Position.x > minX)
        {
          returnedValues.Add(slot);
        }
      }
    }

    return returnedValues;
  }


  /// <summary>
  /// Librarian.Reset clears its suspect records, so the characters are registered only after it,
  /// starting with the main character.
  /// </summary>
  public void ResetGame()
  {
    _timeElapsed = 0.0f;

    MainCamera.Reset();
    MainCharacter.Reset();
    Librarian.Reset();
    Librarian.RegisterSuspect(MainCharacter);

    foreach (var obstacle in Obstacles)
    {
      obstacle.Reset();
    }

    foreach (var student in Students)
    {
      student.Reset();
      Librarian.RegisterSuspect(student);
    }
  }

  public void SoundEvent(ATPCharacter character, float power)
  {
    Librarian.SoundEvent(character, power);
  }


  /// <summary>
  /// Every floor added by AddPath has the FloorGenerator's object as its owner, so this matches
  /// that object.
  /// </summary>
  public bool ObjectIsFloorCollider(GameObject floorObject)
  {
    foreach (var floor in Floors)
    {
      if (floor.CollisionOwnerObject == floorObject)
      {
        return true;
      }
    }

    return false;
  }
}
