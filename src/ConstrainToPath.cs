using UnityEngine;
using System.Collections.Generic;

/* Maintains the player character within a given distance of the tipi path, preventing them from wandering off of it too much.
 * Distance is measured in world coordinates (i.e., Euclidean distance in the global space).
 */
public class ConstrainToPath : MonoBehaviour
{

    public float wanderLimit = 50f;         // When distance from path exceeds this limit, character will be constrained back onto the path
    public float correctionFactor = 0.5f;   // Determines how much to pull character back towards path when they wander off too much. 0 = don't correct; 1 = correct fully
    public bool printDistance = false;
    public bool disable = false;

    private Vector3 closestPointOnPath = new Vector3(0, 0, 0);
    private Spline stage1Path;
    private Spline stage2Path;

    // These are names of special properties of a path. When a path has this property, this script will move the
    // player character to the nearest node on the path after a wander event.
    private const string MoveToNearestNode = "MoveToNearestNode";

    // This array holds names of all pathNames that should be initialized in a game scene.
    private string[] pathNames = {"Start Path To Tipi", "Wolves To Flowers Path", "Return From Flowers Path",
                                    "Path To Pits", "Path Over Pits", "Return Path From Pits",
                                    "Path To Buffalos", "Return Path From Buffalos",
                                    "Path To Berries", "Return Path From Berries",
                                    "Path To Horse Corral", "Return Path From Horse Corral"};
    private Dictionary<string, GameObject> path = new Dictionary<string, GameObject>();
    private GameObject currentPathObject;

    private GameHUD gameHUD;
    private int wanderCounter;

    void Start()
    {
        gameHUD = GameHUD.TheGameHUD();
    }


    void Awake()
    {
        foreach (string name in pathNames)
        {
            path[name] = GameObject.Find(name);
            if (path[name] == null)
            {
                print("Could not find path object " + name);
            }
        }
    }

    /**
     * This function determines the closest point on the current path spline to the current player position.
     * When the player is too far away, the character is put back onto the path.
     */
    void Update()
    {
        if (currentPathObject == null || disable)
        {
            return;
        }

        Spline currentPath = currentPathObject.GetComponent<Spline>();

        Vector3 charPos = transform.position;

        float distance = Vector3.Distance(charPos, closestPointOnPath);
        if (printDistance) Debug.Log("ConstrainToPath: distance = " + distance);
        if (distance > wanderLimit)
        {
            float currentIndex = currentPath.GetClosestPointParam(charPos);
            closestPointOnPath = currentPath.GetPositionOnSpline(currentIndex);
            distance = Vector3.Distance(charPos, closestPointOnPath);

            if (distance > wanderLimit)
            {
                wanderCounter++;
                print("Wandered too far " + wanderCounter + " times, distance = " + distance);
                print("Closest point = " + closestPointOnPath);
                gameHUD.PutFullScreenText("Stop! You have wandered too far off the path! Go back to the path and follow the wooden arrows.", null);

                // Put player at position on spline
                PutBackOnPath(currentPath, currentIndex);
            }
        }

    }

    // Places the player character on the given path at the given index, orienting it to follow the path and be centered on the path and above it
    private void PutBackOnPath(Spline path, float index, bool flipOrientation = false)
    {
        Quaternion rotation = path.GetOrientationOnSpline(index);
        Vector3 position = path.GetPositionOnSpline(index);
        float rotationY;
        float terrainHeight;

        if (CurrentPathHasProperty(MoveToNearestNode))
        {
            SplineSegment segment = path.GetSplineSegment(index);
            float segmentIndex = segment.ConvertSplineToSegmentParamter(index);
            SplineNode node = (segmentIndex < 0.5f ? segment.StartNode : segment.EndNode);

            position = node.Position;
            rotation = node.Rotation;
        }

        // Minor tweak to rotation to assure player is facing along the correct direction of the path
        rotationY = rotation.eulerAngles.y;
        if (flipOrientation)
        {
            if (rotationY > 180)
                rotationY -= 180;
            else
                rotationY += 180;
        }
        rotation.eulerAngles = new Vector3(0, rotationY, 0);

        // Correct Y coordinate of position to be at terrain height with small offset so player can touch ground
        terrainHeight = Terrain.activeTerrain.SampleHeight(position) + Terrain.activeTerrain.transform.position.y;
        position = new Vector3(position.x, terrainHeight + 2.0f, position.z);

        transform.position = position;
        transform.rotation = rotation;
    }

    // This function can be called to respond to a player's request via an onscreen button to attempt to return them to their
    // path if they are stuck.
    public void PutBackOnCurrentPath()
    {
        if (currentPathObject == null)
        {
            return;
        }
        Spline currentPath = currentPathObject.GetComponent<Spline>();
        Vector3 charPos = transform.position;

        float currentIndex = currentPath.GetClosestPointParam(charPos);
        closestPointOnPath = currentPath.GetPositionOnSpline(currentIndex);

        wanderCounter++;
        PutBackOnPath(currentPath, currentIndex);
    }

    public void SetCurrentPath(string pathName)
    {
        if (currentPathObject != null)
        {
            // Disable current path so it doesn't show
            currentPathObject.SetActive(false);
        }
        if (path.ContainsKey(pathName))
        {
            currentPathObject = path[pathName];

            Debug.Log("ConstrainToPath: Set path to " + pathName);
            if (currentPathObject == null) Debug.Log("Yikes!!!!!!!!!!! Path is null!!!!!!!!! That shouldn't be!!!!!!!!!");
        }
        else
        {
            currentPathObject = null;
            Debug.Log("ConstrainToPath: !!!!!!!!!!! Couldn't find path " + pathName);
        }

        if (currentPathObject != null)
        {
            currentPathObject.SetActive(true);
        }
    }

    // Checks to see if current path is set and has the given property
    private bool CurrentPathHasProperty(string prop)
    {
        bool has = false;
        if (currentPathObject != null)
        {
            PathProperties props = currentPathObject.GetComponent<PathProperties>();

            if (props != null)
            {
                has = props.HasProperty(prop);
            }
        }

        return has;
    }
}
