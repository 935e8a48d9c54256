/*
 * Keeps the whole game session's progress (user level, scene stage, per-scenario stages, task
 * attempts, inventory, lives, counters and the player's pose) in one scene component that other
 * scripts reach through TheState(). Awake registers the instance and Start finds the player and
 * tipi entrance, then builds a fresh state, so both must have run before saving or restoring a
 * position. JSONForCurrentState turns the state into a JSON checkpoint string, and Initialize with
 * that string merges it back in. Mutators such as SetUserLevel and DecrementLives hand off to the
 * game controller or the tipi entrance when the web page must be told.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Enum stages are saved by name, not by number, so renaming an enum member makes older checkpoints
/// fail to parse on restore, while reordering members does not.
/// </summary>
public class GameState : MonoBehaviour
{
    /// <summary>
    /// Tracks one named scenario: how many times it was finished or attempted, and whether its last
    /// recorded outcome counts as done.
    /// </summary>
    public class GameTaskData
    {
        public string task;
        public int tries;
        public bool completed;
        
        public GameTaskData(string theTask, int theTries=0,  bool isCompleted=false)
        {
            task = theTask;
            tries = theTries;
            completed = isCompleted;
        }
    };

    /// <summary>
    /// Holds a task name; EndHerbPickingTask only acts when this equals one of the two herb
    /// scenario names.
    /// </summary>
    public string currentTask = "none";
    public List<GameTaskData> tasks = new List<GameTaskData>();
    public List<string> easterEggs = new List<string>(); // list of easter eggs
    
    /// <summary>
    /// Pairs an item name with a count; the inventory holds a fixed set of names and add calls only
    /// change counts of names already present.
    /// </summary>
    public class GameInventoryData
    {
        public string item;
        public int quantity;
        
        public GameInventoryData(string theItem, int theQuantity=0)
        {
            item = theItem;
            quantity = theQuantity;
        }
    };
    
    public List<GameInventoryData> inventory = new List<GameInventoryData>();

    private GameObject player;
    private TipiEntrance entrance;

    /// <summary>
    /// The values are not consecutive, which RewindGameStageTo relies on when it steps through
    /// every integer up to Five.
    /// </summary>
    public enum GameStage {One=0, Two=4, Three=5, Four=6, Five=7}; // Indexed to the current WebGL scene
    public enum HerbHuntStage {LeftTipi, InWolfTree, GoingToHerbPatch, FinishedPickingHerbs}; // Going to patch from wolf tree
    public enum PitJumpingStage {LeftTipi, PastWolf, PastEntryGate, PastFirstPit, PastAllPits};
    public enum BuffaloHuntStage {LeftTipi, KilledAllBuffalo}; 
    public enum BerryPickingStage {LeftTipi, PickedBerries, EncouteredBear};
    public enum HorseStealingStage {LeftTipi, PassedTreeTest, PassedHorseTest, OnHorse};
    public enum UserLevel {Zero, One, Two, Three, Four, Five, Six, Seven};
    public enum LevelZeroStage {StartOfGame, UserNameFormDone, UserInfoFormDone};

    public GameStage currentGameStage;
    public UserLevel currentUserLevel;

    /// <summary>
    /// Starting value for lives on a new game; DecrementLives counts down from here.
    /// </summary>
    public const int initialLives = 10;

    public string userID;
    public int score;
    public int lives;
    public float timeElapsed;
    public bool outsideOfTipi;
    /// <summary>
    /// Not written to the checkpoint, so after a restore it is false, and PlayedTipiSickScene falls
    /// back to the first herb task's completion.
    /// </summary>
    private bool playedTipiSickScene;
    
    /// <summary>
    /// Private but saved and restored; reach it through NumberOfHerbsPicked and
    /// SetNumberOfHerbsPicked.
    /// </summary>
    private int numberOfHerbsPicked; 
    public int numberOfBerriesPicked;

    //sets state for the instrucitons pages
    public bool seenInstructionPage;

    // Task specific state
    public int currentNumberOfHerbs;
    public int currentNumberOfSickPeople;
    public int currentNumberOfWolves;
    public int currentNumberOfArrowsPerWolf;
    //Access to how many berries we currently have
    public int currentNumberOfBerries;
    //Access to the number of buffalo we have killed
    public int numberOfBuffaloKilled = 0;
    public LevelZeroStage levelZeroStage;
    public HerbHuntStage herbHuntStage;
    public PitJumpingStage pitJumpingStage;
    public BuffaloHuntStage buffaloHuntStage;
    //Keep track of our Berry PickingStage
    public BerryPickingStage berryPickingStage;
    public HorseStealingStage horseStealingStage;
    
    /// <summary>
    /// Filled only on restore; hasSavedPosition tells RestoreSavedPosition whether these hold real
    /// values.
    /// </summary>
    public Vector3 savedPosition;
    public Vector3 savedRotation;
    public bool hasSavedPosition;
    public bool firstLifeLost;
    public string htmlCheckpoint;

    public static bool restoring=false;
    
    /// <summary>
    /// Offset added to Time.realtimeSinceStartup to get total play time, so saved time spans
    /// sessions.
    /// </summary>
    private float timeElapsedInPreviousSession;
    
    /// <summary>
    /// These strings are the JSON field names; changing one stops older checkpoints from restoring
    /// that value.
    /// </summary>
    private const string userIDKey = "userID";
    private const string scoreKey = "score";
    private const string livesKey = "lives";
    private const string userLevelKey = "userLevel";
    private const string gameStageKey = "gameStage";
    private const string timeElapsedKey = "timeElapsed";
    private const string levelCompletedKey = "levelCompleted";
    private const string tasksKey = "tasks";
    private const string inventoryKey = "inventory";
    private const string easterEggKey = "easterEggs";
    private const string positionKey = "position";
    private const string rotationKey = "rotation";
    private const string levelZeroStageKey = "levelZeroStage";
    private const string herbHuntStageKey = "herbHuntStage";
    private const string pitJumpingStageKey = "pitJumpingStage";
    private const string outsideOfTipiKey = "outsideOfTipi";
    private const string numberOfHerbsPickedKey = "numberOfHerbsPicked";
    private const string numberOfBerriesPickedKey = "numberOfBerriesPicked";
    private const string currentNumberOfSickPeopleKey = "currentNumberOfSickPeople";
    private const string currentNumberOfHerbsKey = "currentNumberOfHerbs";
    private const string buffaloHuntStageKey = "buffaloHuntStage";
    //Key used to access the PickingStage
    private const string berryPickingStageKey = "berryPickingStage";
    private const string horseStealingStageKey = "horseStealingStage";
    private const string seenInstructionPageKey = "seenInstructionPage";
    private const string firstLifeLostKey = "firstLifeLost";
    private const string htmlCheckpointKey = "HTML_Checkpoint";

    private const string taskKey = "task";
    private const string triesKey = "tries";
    private const string completedKey = "completed";

    private const string itemKey = "item";
    private const string quantityKey = "quantity";

    /// <summary>
    /// Task names used both as keys in the tasks list and in saved checkpoints.
    /// </summary>
    public const string herbPickingScenario1 = "herb-picking-scenario-1";
    public const string herbPickingScenario2 = "herb-picking-scenario-2";
    public const string bisonHunt = "bison-hunt";
    public const string wolfAttackScenario1 = "wolf-attack-scenario-1";
    public const string wolfAttackScenario2 = "wolf-attack-scenario-2";
    //Task key used when accessing the tasks list
    public const string berryPickingScenario = "berry-picking-scenario";
    public const string pitJumpingScenario = "pit-jumping-scenario";
    public const string horseStealingScenario = "horse-stealing-scenario";

    /// <summary>
    /// Item names seeded into a new inventory; AddToInventory ignores any other name.
    /// </summary>
    private const string lanceItem = "lance";
    private const string tomahawkItem = "tomahawk";
    private const string knifeItem = "knife";
    private const string arrowItem = "arrows";

    /// <summary>
    /// Set in Awake; if several GameState components exist, the last one to wake is the one
    /// TheState returns.
    /// </summary>
    private static GameState singleton;

    /// <summary>
    /// Registers early so other scripts can call TheState() from their own Start without waiting
    /// for this Start.
    /// </summary>
    void Awake()
    {
        singleton = this;
    }

    /// <summary>
    /// Finds the player by tag and the tipi entrance by object name; both must exist in the scene,
    /// or saving, restoring position and losing a first life cannot work.
    /// </summary>
    void Start () 
    {
        player = GameObject.FindWithTag("Player");
        entrance = GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
        
        Initialize(null);
    }
    
    /// <summary>
    /// With null, resets to a new game; with a checkpoint string, restores saved values and merges
    /// saved tasks and inventory into the current lists.
    /// </summary>
    public void Initialize(string JSONstate=null)
    {
        // The new-game branch appends to tasks and inventory rather than clearing them, so each
        // seeded entry appears once only when the lists start empty.
        if(JSONstate == null)
        {
            
            userID = null;
            score = 0;
            lives = initialLives;
            currentUserLevel = UserLevel.Zero;
            currentGameStage = GameStage.One;
            
            timeElapsed = 0;
            outsideOfTipi = false;
            
            levelZeroStage = LevelZeroStage.StartOfGame;
            herbHuntStage = HerbHuntStage.LeftTipi;
            hasSavedPosition = false;
            firstLifeLost = false;
            
            // Seeds every known scenario with zero tries so lookups by name find an entry.
            tasks.Add(new GameTaskData(herbPickingScenario1, 0, false));
            tasks.Add(new GameTaskData(herbPickingScenario2, 0, false));
            tasks.Add(new GameTaskData(bisonHunt, 0, false));
            tasks.Add(new GameTaskData(wolfAttackScenario1, 0, false));
            tasks.Add(new GameTaskData(wolfAttackScenario2, 0, false));
            tasks.Add(new GameTaskData(berryPickingScenario, 0, false));
            tasks.Add(new GameTaskData(pitJumpingScenario, 0, false));
            tasks.Add(new GameTaskData(horseStealingScenario, 0, false));
            
            inventory.Add(new GameInventoryData(lanceItem, 0));
            inventory.Add(new GameInventoryData(tomahawkItem, 0));
            inventory.Add(new GameInventoryData(knifeItem, 0));
            inventory.Add(new GameInventoryData(arrowItem, 0));
            
        }
        else
        {
            // Restore path: required fields (user id, score, lives, level, stage, time, tasks,
            // inventory) are read without a presence check; later fields fall back to defaults
            // when absent.
            JSONData json = new JSONData();
            
            json.Restore(JSONstate);
            userID = json[userIDKey].GetString();
            score = json[scoreKey].GetInt();
            lives = json[livesKey].GetInt();
            // Enum.Parse throws an ArgumentException if the saved name is not a member of
            // UserLevel.
            currentUserLevel = (UserLevel) System.Enum.Parse(typeof(UserLevel), json[userLevelKey].GetString());
            currentGameStage = (GameStage) System.Enum.Parse(typeof(GameStage), json[gameStageKey].GetString());
            timeElapsed = json[timeElapsedKey].GetFloat();
            
            // Each saved task updates the entry of the same name in place, or is appended if no
            // such entry exists, so saved scenarios unknown to the new-game list still survive a
            // round trip.
            foreach(System.Collections.Hashtable taskData in json[tasksKey].GetObject() as System.Collections.ArrayList)
            {
                string tempTask = taskData[taskKey] as string;
                // If the value is missing or is not a boxed int, the as cast yields null and tries
                // defaults to 0; completed defaults to false the same way.
                int? tempTries = taskData[triesKey] as int?;
                tempTries = tempTries.HasValue ? tempTries.Value : 0;
                bool? tempCompleted = taskData[completedKey] as bool?;
                tempCompleted = tempCompleted.HasValue ? tempCompleted.Value : false;

                bool foundTask = false;
                foreach(GameTaskData task in tasks)
                {
                    if(task.task.Equals(tempTask))
                    {
                        task.tries = tempTries.Value;
                        task.completed = tempCompleted.Value;
                        foundTask = true;
                        break;
                    }
                }
                if(!foundTask)
                {
                    tasks.Add(new GameTaskData(tempTask, tempTries.Value, tempCompleted.Value));
                }
            }

            // Same update-or-append merge as tasks, keyed by item name, with a missing quantity
            // becoming 0.
            foreach(System.Collections.Hashtable inventoryData in json[inventoryKey].GetObject() as System.Collections.ArrayList)
            {
                string tempItem = inventoryData[itemKey] as string;
                int? tempQuantity = inventoryData[quantityKey] as int?;
                tempQuantity = tempQuantity.HasValue ? tempQuantity.Value : 0;

                bool foundItem = false;
                foreach(GameInventoryData item in inventory)
                {
                    if(item.item.Equals(tempItem))
                    {
                        item.quantity = tempQuantity.Value;
                        foundItem = true;
                        break;
                    }
                }
                if(!foundItem)
                {
                    inventory.Add(new GameInventoryData(tempItem, tempQuantity.Value));
                }
            }
            
            // Easter eggs are written only when the list is non-empty, so their key may be absent;
            // saved entries are appended to whatever the list already holds.
            if(json.HasKey(easterEggKey))
            {
                foreach(string s in json[easterEggKey].GetObject() as System.Collections.ArrayList)
                {
                    easterEggs.Add(s);
                }
            }

            // Verify if saved position for continuing existing game
            hasSavedPosition = json.HasKey(positionKey);
            // if continuing existing game, restore saved position
            if(json.HasKey(positionKey)) 
            {
                // Position and rotation are read separately; rotation keeps its previous value
                // when only position is present.
                savedPosition = json[positionKey].GetVector3();
            }
            if(json.HasKey(rotationKey)) 
            {
                savedRotation = json[rotationKey].GetVector3();
            }
            // Each per-scenario stage falls back to its first member, LeftTipi or StartOfGame,
            // when the key is absent.
            if(json.HasKey(levelZeroStageKey))
            {
                levelZeroStage = (LevelZeroStage) System.Enum.Parse(typeof(LevelZeroStage), json[levelZeroStageKey].GetString());
            } else {
                levelZeroStage = LevelZeroStage.StartOfGame;
            }
            if(json.HasKey(herbHuntStageKey))
            {
                herbHuntStage = (HerbHuntStage) System.Enum.Parse(typeof(HerbHuntStage), json[herbHuntStageKey].GetString());
            } else {
                herbHuntStage = HerbHuntStage.LeftTipi;
            }
            if(json.HasKey(buffaloHuntStageKey))
            {
                buffaloHuntStage = (BuffaloHuntStage) System.Enum.Parse(typeof(BuffaloHuntStage), json[buffaloHuntStageKey].GetString());
            } else {
                buffaloHuntStage = BuffaloHuntStage.LeftTipi;
            }
            if(json.HasKey(pitJumpingStageKey))
            {
                pitJumpingStage = (PitJumpingStage) System.Enum.Parse(typeof(PitJumpingStage), json[pitJumpingStageKey].GetString());
            } else {
                pitJumpingStage = PitJumpingStage.LeftTipi;
            }
            if(json.HasKey(berryPickingStageKey))
            {
                berryPickingStage = (BerryPickingStage) System.Enum.Parse(typeof(BerryPickingStage), json[berryPickingStageKey].GetString());
            } else {
                berryPickingStage = BerryPickingStage.LeftTipi;
            }
            if(json.HasKey(horseStealingStageKey))
            {
                horseStealingStage = (HorseStealingStage) System.Enum.Parse(typeof(HorseStealingStage), json[horseStealingStageKey].GetString());
            } else {
                horseStealingStage = HorseStealingStage.LeftTipi;
            }
            if(json.HasKey(outsideOfTipiKey))
            {
                outsideOfTipi = json[outsideOfTipiKey].GetBool();
            } else {
                outsideOfTipi = false;
            }

            if(json.HasKey(numberOfHerbsPickedKey))
            {
                numberOfHerbsPicked = json[numberOfHerbsPickedKey].GetInt();
            } else {
                numberOfHerbsPicked = 0;
            }
            if(json.HasKey(numberOfBerriesPickedKey))
            {
                numberOfBerriesPicked = json[numberOfBerriesPickedKey].GetInt();
            } else {
                numberOfBerriesPicked = 0;
            }
            if(json.HasKey(currentNumberOfSickPeopleKey))
            {
                currentNumberOfSickPeople = json[currentNumberOfSickPeopleKey].GetInt();
            } else {
                // The fallback depends on task completion, so it must stay after the tasks loop:
                // with the first herb task completed it gives 24 sick people, otherwise 8.
                currentNumberOfSickPeople = GetTaskCompleted(herbPickingScenario1) ? 24 : 8;
            }
            if(json.HasKey(currentNumberOfHerbsKey))
            {
                currentNumberOfHerbs = json[currentNumberOfHerbsKey].GetInt();
            } else {
                // Same ordering rule: 4 herbs if the first herb task is done, otherwise 3.
                currentNumberOfHerbs = GetTaskCompleted(herbPickingScenario1) ? 4 : 3;
            }
            if(json.HasKey(seenInstructionPageKey))
            {
                seenInstructionPage = json[seenInstructionPageKey].GetBool();
            } else {
                seenInstructionPage = false;
            }
            if(json.HasKey(firstLifeLostKey))
            {
                firstLifeLost = json[firstLifeLostKey].GetBool();
            }
            else
            {
                firstLifeLost = false;
            }
            // A missing checkpoint entry leaves htmlCheckpoint null rather than keeping a previous
            // value.
            if(json.HasKey(htmlCheckpointKey))
            {
                htmlCheckpoint = json[htmlCheckpointKey].GetString();
            } else {
                htmlCheckpoint = null;
            }
        }

        // A restored total already holds the time played up to now; only the time from here on is added.
        timeElapsedInPreviousSession = JSONstate == null ? timeElapsed : timeElapsed - Time.realtimeSinceStartup;
    }
    
    /// <summary>
    /// Only moves the player after a restore that carried a position; on a new game it does
    /// nothing.
    /// </summary>
    public void RestoreSavedPosition()
    {
        if(hasSavedPosition)
        {
            player.transform.position = savedPosition;
            player.transform.eulerAngles = savedRotation;

        }
    }
    
    /// <summary>
    /// Builds the checkpoint with the same keys Initialize reads, including the player's current
    /// pose, so any state saved here restores with hasSavedPosition true.
    /// </summary>
    public string JSONForCurrentState()
    {
        JSONData json = new JSONData();
        
        json[userIDKey].Set(userID);
        json[scoreKey].Set(score);
        json[livesKey].Set(lives);
        json[userLevelKey].Set(currentUserLevel.ToString());
        json[gameStageKey].Set(currentGameStage.ToString());
        // Total play time is the stored offset plus seconds since startup; after a restore of 100
        // at realtime 20, the offset is 80, and a save at realtime 50 writes 130.
        json[timeElapsedKey].Set(timeElapsedInPreviousSession + Time.realtimeSinceStartup);

        // Tasks are written as indexed entries carrying the task, tries and completed fields that
        // the restore loop reads.
        int index = 0;
        foreach(GameTaskData task in tasks)
        {
            json[tasksKey][index][taskKey].Set(task.task);
            json[tasksKey][index][triesKey].Set(task.tries);
            json[tasksKey][index][completedKey].Set(task.completed);
            index++;
        }
        index = 0;
        foreach(GameInventoryData item in inventory)
        {
            json[inventoryKey][index][itemKey].Set(item.item);
            json[inventoryKey][index][quantityKey].Set(item.quantity);
            index++;
        }
        
        // With no easter eggs nothing is written under this key, which is why restore checks
        // HasKey first.
        index = 0;
        foreach(string s in easterEggs)
        {
            json[easterEggKey][index].Set(s);
            index++;
        }

        // Save position
        json[positionKey].SetVector3(player.transform.position);
        // Eulerangles are saved, and RestoreSavedPosition assigns them back through eulerAngles.
        json[rotationKey].SetVector3(player.transform.eulerAngles);
        json[levelZeroStageKey].Set(levelZeroStage.ToString());       
        json[herbHuntStageKey].Set(herbHuntStage.ToString());       
        json[pitJumpingStageKey].Set(pitJumpingStage.ToString());       
        json[buffaloHuntStageKey].Set(buffaloHuntStage.ToString()); 
        //Save the Berry PickingStage
        json[berryPickingStageKey].Set(berryPickingStage.ToString()); 
        json[horseStealingStageKey].Set(horseStealingStage.ToString()); 
        json[outsideOfTipiKey].Set(outsideOfTipi);

        json[numberOfHerbsPickedKey].Set(numberOfHerbsPicked);
        json[numberOfBerriesPickedKey].Set(numberOfBerriesPicked);
        json[currentNumberOfSickPeopleKey].Set(currentNumberOfSickPeople);
        json[currentNumberOfHerbsKey].Set(currentNumberOfHerbs);
        json[seenInstructionPageKey].Set(seenInstructionPage);
        json[firstLifeLostKey].Set(firstLifeLost);
        json[htmlCheckpointKey].Set(htmlCheckpoint);
        
        // Returns the serialized string; nothing is kept here, so callers must store or send it
        // themselves.
        return json.Checkpoint();
    }

    /// <summary>
    /// Forwards to the game controller, which handles publishing the state; the level setters call
    /// this after each change.
    /// </summary>
    public void SendGameStateUpdateMessage()
    {
        GameController.controller.UpdateGameState();
    }
    
    /// <summary>
    /// Parses the level by name (an unknown name throws); the stage string is only used when the
    /// level is Zero, and an empty string leaves levelZeroStage unchanged. userStage must not be
    /// null, since Equals is called on it.
    /// </summary>
    public void SetUserLevel(string userLevel, string userStage="") 
    {
        currentUserLevel = (UserLevel) System.Enum.Parse(typeof(UserLevel), userLevel);
        
        if(!userStage.Equals(""))
        {
            switch(currentUserLevel)
            {
                case UserLevel.Zero:
                    levelZeroStage = (LevelZeroStage) System.Enum.Parse(typeof(LevelZeroStage), userStage);
                    break;
                default:
                    break;
            }
        }
        SendGameStateUpdateMessage();
    }
    
    /// <summary>
    /// Unlike the string overload, this always overwrites levelZeroStage, defaulting to
    /// UserInfoFormDone even when the level is not Zero.
    /// </summary>
    public void SetUserLevel(UserLevel userLevel, 
        LevelZeroStage userStage=LevelZeroStage.UserInfoFormDone) 
    {
        currentUserLevel = userLevel;
        levelZeroStage = userStage;
        SendGameStateUpdateMessage();
    }
    
    /// <summary>
    /// Clears every task's tries and completion but keeps the entries, so later lookups by name
    /// still succeed.
    /// </summary>
    public void ResetAllTasks()
    {
        foreach(GameTaskData task in tasks)
        {
            task.tries = 0;
            task.completed = false;
        }
    }
    
    /// <summary>
    /// Resets every entry with this name, not just the first; an unknown name changes nothing.
    /// </summary>
    public void ResetTask(string task)
    {
        foreach(GameTaskData t in tasks)
        {
            if(t.task.Equals(task))
            {
                t.tries = 0;
                t.completed = false;
            }
        }
    }
    
    /// <summary>
    /// Each stage resets its own scenario stage to LeftTipi and clears one task; for stage One only
    /// the second herb scenario is reset, leaving the first herb task's completion intact.
    /// </summary>
    public void ResetGameStage(GameStage stage)
    {
        switch(stage)
        {
            case GameStage.One:
                herbHuntStage = HerbHuntStage.LeftTipi;
                ResetTask(herbPickingScenario2);
                break;
            case GameStage.Two:
                pitJumpingStage = PitJumpingStage.LeftTipi;
                ResetTask(pitJumpingScenario);
                break;
            case GameStage.Three:
                buffaloHuntStage = BuffaloHuntStage.LeftTipi;
                ResetTask(bisonHunt);
                break;
            case GameStage.Four:
                berryPickingStage = BerryPickingStage.LeftTipi;
                ResetTask(berryPickingScenario);
                break;
            case GameStage.Five:
                horseStealingStage = HorseStealingStage.LeftTipi;
                ResetTask(horseStealingScenario);
                break;
        }
    }
    
    /// <summary>
    /// Resets the given stage and every later one.
    /// </summary>
    public void RewindGameStageTo(GameStage stage)
    {
        // The loop steps by integer, so from One it visits 0 through 7; values 1 to 3 name no
        // stage and fall through ResetGameStage's switch without effect, while 4 to 7 reset Two to
        // Five.
        for(GameStage s = stage; s <= GameStage.Five; s++)
        {
            ResetGameStage(s);
        }
    }
    
    /// <summary>
    /// Counts the finish as a try and marks the first matching task done; an unknown name is
    /// ignored.
    /// </summary>
    public void SetTaskCompleted(string theTask)
    {
        foreach(GameTaskData task in tasks)
        {
            if(task.task.Equals(theTask))
            {
                task.tries++;
                task.completed = true;
                break;
            }
        }
    }
    
    /// <summary>
    /// Returns false both for an unfinished task and for a name not in the list.
    /// </summary>
    public bool GetTaskCompleted(string theTask)
    {
        foreach(GameTaskData task in tasks)
        {
            if(task.task.Equals(theTask))
            {
                return task.completed;
            }
        }
        
        return false;
    }
    
    public void SetCurrentTask(string theTask)
    {
        currentTask = theTask;
    }

    /// <summary>
    /// True once the scene was flagged as played this session, or whenever the first herb task is
    /// already complete, which covers restored games where the flag is not saved.
    /// </summary>
    public bool PlayedTipiSickScene()
    {
        return playedTipiSickScene || GetTaskCompleted(GameState.herbPickingScenario1);
    }
    
    public void SetPlayedTipiSickScene(bool flag)
    {
        playedTipiSickScene = flag;
    }
    
    public bool FinishedHerbPicking()
    {
        return herbHuntStage == HerbHuntStage.FinishedPickingHerbs;
    }
    
    public int NumberOfHerbsPicked()
    {
        return numberOfHerbsPicked;
    }
    
    public void SetNumberOfHerbsPicked(int num)
    {
        numberOfHerbsPicked = num;
    }
    
    /// <summary>
    /// Records an attempt on whichever herb scenario is current; a failure sets completed to false,
    /// so it can clear a completion recorded earlier.
    /// </summary>
    public void EndHerbPickingTask(bool success)
    {
        // Any other current task leaves the tasks and the HUD counter untouched.
        if(currentTask != herbPickingScenario1 && currentTask != herbPickingScenario2)
        {
            return;
        }
        foreach(GameTaskData task in tasks)
        {
            if(task.task == currentTask)
            {
                task.tries++;
                task.completed = success;
                break;
            }
        }
        GameHUD.TheGameHUD().HideCounter();
    }
    
    /// <summary>
    /// Adds number to the count of an existing item; a negative number lowers it, and a name not
    /// already in the inventory is ignored.
    /// </summary>
    public void AddToInventory(string item, int number=1)
    {        
        foreach(GameInventoryData i in inventory)
        {
            if(i.item.Equals(item))
            {
                i.quantity += number;
                return;
            }
        }
    }
    
    /// <summary>
    /// Sets the count to exactly 1 however many times it is called; unknown names are ignored.
    /// </summary>
    public void AddUniqueToInventory(string item)
    {
        foreach(GameInventoryData i in inventory)
        {
            if(i.item.Equals(item))
            {
                i.quantity = 1;
                return;
            }
        }
    }
    
    /// <summary>
    /// With 10 starting lives, ten calls bring lives to 0 and the eleventh reports running out to
    /// the controller; lives never go below 0 here.
    /// </summary>
    public void DecrementLives()
    {
        if(lives <= 0)
        {
            GameController.controller.RanOutOfLives();
        }
        else
        {
            lives--;
            
            // Only the first loss in a game triggers the afterlife message through the tipi
            // entrance; firstLifeLost is saved, so a restored game does not show it again.
            if(!firstLifeLost)
            {
                // this is the first death, so show the afterlife movie
                firstLifeLost = true;
                entrance.ReturnToWebPlayerWithMessage("ShowAfterlifeMovie", "", "", "");
            }
        }
    }
    
    /// <summary>
    /// Returns null until some GameState has run Awake.
    /// </summary>
    public static GameState TheState()
    {
        return singleton;
    }
}
