/*
 * A piece of world that is reused as it is laid along the run. Awake caches its child components
 * by fixed child paths, and initialize re-arms them each time the bloc is placed: obstacles shown,
 * moving objects, triggers, throwables and goals reset, coins recalculated, at most one random
 * power-up enabled, the penalty set up and the scenery randomizer rolled against the previous
 * bloc. setPreviousBloc should run before initialize, so that randomize sees the neighbour.
 * GetTotalCoins reports the coins once per initialize.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Representation of a piece of block of the world.
/// </summary>
public class Bloc : MonoBehaviour
{
    public bool doesAutoAssignNextBloc = true;
    /// <summary>
    /// Wall state this bloc represents
    /// </summary>
    public GlobalData.RUN_STATE runState;
    /// <summary>
    /// Depth of this piece of world, currently not in use
    /// </summary>
    public float _depth;
    /// <summary>
    /// Blocs that can be next to this bloc when running.
    /// </summary>
    public List<Bloc> nextBloc;
    /// <summary>
    /// State to represent the beginning of the world, basically, this parameter is used to make the first bloc straight, without slopes.
    /// </summary>
    public bool starting;
    /// <summary>
    /// State to represent the end of the world.
    /// </summary>
    public bool makePerfectEnding;
    /// <summary>
    /// Has penalty mode?
    /// </summary>
    public bool hasPenalty;
    /// <summary>
    /// Is tutorial map?
    /// </summary>
    public bool isTutorial;
    /// <summary>
    /// Randomizer asociated with this bloc
    /// </summary>
    public Randomizer currentRandomizer;

    /// <summary>
    /// Set and read only through SetIdentifier and GetIdentifier; its meaning comes from the
    /// caller.
    /// </summary>
    private int id;

    /// <summary>
    /// Its randomizer is passed to randomize so the layout can follow on from the bloc before.
    /// </summary>
    Bloc previousBloc;

    Vector3 _position;

    Transform coinsTR;
    CoinsGenerator[] coinGens;
    Transform runByTR;
    ObjectController[] aobjc;
    TriggerRunby[] trs;
    PowerUpItem[] pItems;
    List<PowerUpItem> lItems;
    ThrowableObjectCollectionController[] throwableCollections;
    Transform throwableFolder;
    PorteriaThrowable[] goals;
    /// <summary>
    /// Difficulty of bloc (nothing really important)
    /// </summary>
    public int difficulty = 1;
    StaticObjectPlacer visualSubBloc;
    bool empty;
    /// <summary>
    /// Penalty mode trigger
    /// </summary>
    TriggerPenaltyKick triggerP;
    TriggerTutorial[] triggerTutorials;
    /// <summary>
    /// List of power ups a tile has
    /// </summary>
    List<PowerUpItem> powerRandomCandidates;

    GameObject obstacles;

    /// <summary>
    /// Sums the coins of every generator, but only on the first call after initialize; later calls
    /// return 0 until initialize clears the flag, so repeated calls count a placement's coins once.
    /// </summary>
    public int GetTotalCoins()
    {
        if (oneTimeGetTotalCoins)
        {
            return 0;
        }

        int total = 0;
        if (coinGens != null)
        {
            for (int i = 0; i < coinGens.Length; i++)
            {
                total += coinGens[i].GetNumCoins();
            }
        }

        oneTimeGetTotalCoins = true;

        return total;
    }

    bool oneTimeGetTotalCoins = false;


    /// <summary>
    /// Caches child components by child name. Children named obstacles and coins are required,
    /// since their lookups are dereferenced directly; the other folders are optional and leave
    /// their arrays null when missing.
    /// </summary>
    void Awake()
    {
        powerRandomCandidates = new List<PowerUpItem>();

        // The empty flag comes from the object's name and can later be overridden by SetEmpty.
        empty = gameObject.name.Contains("empty");
        obstacles = transform.FindChild("obstacles").gameObject;

        coinsTR = transform.FindChild("coins");
        coinGens = coinsTR.GetComponentsInChildren<CoinsGenerator>();

        runByTR = transform.FindChild("obstacles/moving");
        if (runByTR) aobjc = runByTR.gameObject.GetComponentsInChildren<ObjectController>();

        Transform trans = transform.FindChild("triggers");
        if (trans) trs = trans.gameObject.GetComponentsInChildren<TriggerRunby>();

        Transform pitems = transform.FindChild("powerups");
        if (pitems)
        {
            pItems = pitems.GetComponentsInChildren<PowerUpItem>();
            lItems = new List<PowerUpItem>(pItems);
        }

        throwableFolder = transform.FindChild("obstacles/throwable");

        if (throwableFolder)
            throwableCollections = throwableFolder.GetComponentsInChildren<ThrowableObjectCollectionController>();

        goals = GetComponentsInChildren<PorteriaThrowable>();

        Transform blocFolder = transform.FindChild("blocs");
        if (blocFolder)
        {
            // Only the first child of blocs is used: it supplies a StaticObjectPlacer, or, when it
            // has none, the Randomizer is taken from that same child.
            visualSubBloc = blocFolder.GetChild(0).gameObject.GetComponent<StaticObjectPlacer>();
            if (visualSubBloc == null)
            {
                currentRandomizer = blocFolder.GetChild(0).gameObject.GetComponent<Randomizer>();
            }
        }

        // hasPenalty and isTutorial are read here, so they must already be set on the object
        // before Awake runs.
        if (hasPenalty)
            triggerP = transform.FindChild("triggers/TriggerPenaltyKick").gameObject.GetComponent<TriggerPenaltyKick>();

        if (isTutorial)
        {
            triggerTutorials = transform.FindChild("triggers").GetComponentsInChildren<TriggerTutorial>();
        }
    }

    public bool hasNextBloc()
    {
        return nextBloc.Count > 0;
    }


    public void SetIdentifier(int _id)
    {
        id = _id;
    }

    public int GetIdentifier()
    {
        return id;
    }

    /// <summary>
    /// Re-arms the bloc for a new placement. The coin flag is reset, so GetTotalCoins reports
    /// again, and the scenery is randomized last, after previousBloc has been set.
    /// </summary>
    public void initialize()
    {
        // With a placer, a new randomizer is chosen on every placement instead of keeping the one
        // from Awake.
        if (visualSubBloc != null)
            currentRandomizer = visualSubBloc.GetStaticVisualBloc();


        oneTimeGetTotalCoins = false;
        SetObstacles(true);

        if (aobjc != null)
        {
            for (int i = 0; i < aobjc.Length; i++)
            {
                aobjc[i].initialize();
            }
        }
        if (coinGens != null)
        {
            for (int i = 0; i < coinGens.Length; i++)
            {
                coinGens[i].CaculateCoin();
                coinGens[i].ResetRotation();
            }
        }
        if (trs != null)
        {
            for (int i = 0; i < trs.Length; i++)
            {
                trs[i].initialize();
            }
        }

        if (throwableCollections != null)
        {
            foreach (var throwableItem in throwableCollections)
            {
                if (throwableItem == null) continue;

                throwableItem.initialize();
            }
        }

        // The posts' own Start has captured their pose on the first frame, before any bloc is laid.
        for (int i = 0; i < goals.Length; i++)
        {
            goals[i].reset();
        }



        if (pItems != null && lItems != null && pItems.Length > 0)
        {
            powerRandomCandidates.Clear();

            for (int i = 0; i < pItems.Length; i++)
            {
                // Items marked alwaysShow are enabled every time and never enter the random pool.
                if(pItems[i].alwaysShow)
                {
                    pItems[i].initialize();
                    continue;
                }

                powerRandomCandidates.Add(pItems[i]);
            }

            // Random.Range(0, 65) on ints rolls 0 to 64, so a power-up appears when the blocs
            // passed since the last one reach the roll. Example: a gap of 40 passes on 41 of 65
            // rolls, a gap of 64 or more always passes, and a gap of 0 passes only on a roll of 0.
            if (GlobalData.wgen.getTotalBlocsPassedNormal() - GlobalData.lastBlocWithPowerUp >= Random.Range(0, 65) && powerRandomCandidates.Count > 0)
            {
                // Every candidate is disabled and exactly one, picked uniformly, is enabled; the
                // current bloc count is then recorded as the last bloc with a power-up.
                int indx = Random.Range(0, powerRandomCandidates.Count);
                for (int i = 0; i < powerRandomCandidates.Count; i++)
                {
                    powerRandomCandidates[i].Disable();
                }
                    powerRandomCandidates[indx].initialize();

                GlobalData.lastBlocWithPowerUp = GlobalData.wgen.getTotalBlocsPassedNormal();
            }
            else
            {
                for (int i = 0; i < powerRandomCandidates.Count; i++)
                {
                    powerRandomCandidates[i].Disable();
                }
            }
        }

        if (isTutorial)
        {
            for (int i = 0; i < triggerTutorials.Length; i++)
            {
                triggerTutorials[i].initialize();
            }
        }

        initializePenalty();

        // The buildings are shown again before randomizing, since SetBuildings may have hidden
        // them on an earlier placement.
        if (currentRandomizer != null)
        {
            currentRandomizer.GetBuildingsGameObject().SetActive(true);
            randomize();
        }
    }

    /// <summary>
    /// With a penalty bloc this also makes the player controller set up its goalkeeper on every
    /// placement.
    /// </summary>
    public void initializePenalty()
    {
        if (hasPenalty)
        {
            triggerP.initialize();
            GlobalData.pc.InitGK();
        }
    }

    /// <summary>
    /// Only items that are enabled count; a disabled item of the requested type is ignored.
    /// </summary>
    public bool ContainsPower(PowerUpItem.TYPE type)
    {
        if (pItems == null) return false;
        if (pItems.Length == 0) return false;

        for (int i = 0; i < pItems.Length; i++)
        {
            if (pItems[i].isEnabled() && pItems[i].getActiveType() == type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Disables every item whose active type is SHOOT_BALL, whether or not it was enabled.
    /// </summary>
    public void NoPowerUpShoot()
    {
        if (pItems == null) return;
        if (pItems.Length == 0) return;

        for (int i = 0; i < pItems.Length; i++)
        {
            if (pItems[i].getActiveType() == PowerUpItem.TYPE.SHOOT_BALL)
            {
                pItems[i].Disable();
            }
        }
    }

    /// <summary>
    /// Uniform pick among the successors, since the int Random.Range excludes its upper bound;
    /// returns null when there are none.
    /// </summary>
    public Bloc GetRandomNextBloc()
    {
        if (nextBloc.Count == 0) return null;
        return nextBloc[Random.Range(0, nextBloc.Count)];
    }

    public void SetBuildings(bool visible)
    {
        // Does nothing when there is no randomizer or it has no buildings object.
        if (currentRandomizer == null) return;
        if (!currentRandomizer.GetBuildingsGameObject()) return;

        currentRandomizer.GetBuildingsGameObject().SetActive(visible);
    }

    public void SetObstacles(bool visible)
    {
        if (obstacles)
            obstacles.SetActive(visible);
    }

    public Randomizer getActiveSubBlocRandomizer()
    {
        return currentRandomizer;
    }

    /// <summary>
    /// The position is cached, and getPosition returns this cached value, not the live transform.
    /// </summary>
    public void setPosition(Vector3 p)
    {
        _position = p;
        transform.position = _position;
    }

    public Vector3 getPosition()
    {
        return _position;
    }

    public void setPreviousBloc(Bloc previous)
    {
        previousBloc = previous;
    }

    /// <summary>
    /// Needs currentRandomizer; initialize only calls this when one exists. The perfect-ending flag
    /// is passed before randomizing, and the previous bloc's randomizer is passed, or null for the
    /// first bloc.
    /// </summary>
    public void randomize()
    {
        currentRandomizer.MakePerfectEnd(makePerfectEnding);
        currentRandomizer.randomize(previousBloc == null ? null : previousBloc.getActiveSubBlocRandomizer());
    }

    public void MakeHalfCourt()
    {
        if (currentRandomizer == null) return;

        currentRandomizer.MakeHalfCourt();
    }

    /// <summary>
    /// Overrides the value that Awake took from the object's name.
    /// </summary>
    public void SetEmpty(bool value)
    {
        empty = value;
    }

    public bool isEmpty()
    {
        return empty;
    }
}
