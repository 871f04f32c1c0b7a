/*
 * Builds an endless track of Bloc segments ahead of the player by pooling pre-placed child Blocs
 * and reusing them. load gathers every active child Bloc into _blocs, keyed by GameObject name
 * with an available flag per instance, and sorts eligible names into per-run-state difficulty
 * buckets. spawn and despawn flip that flag and the GameObject's active state, while createScene
 * and createSceneFromDeath lay out a full row of blocs. Update runs a frame-by-frame loading
 * sequence, then recycles each bloc the player has passed. getBloc picks each next name from
 * tutorial, falling-ball, transition, linked-follower or random-candidate rules, sharing counters
 * with GlobalData.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;

public class WorldGen: MonoBehaviour
{
    public UILabel labelNameBloc;

    /// <summary>
    /// Copied into GlobalData.runState on every createScene, so it decides which area a fresh run
    /// starts in.
    /// </summary>
    public GlobalData.RUN_STATE initialRunState;
    [Header("Starting tutorial bloc (should be -1)")]
    public int tutorialStartBloc = -1;
    /// <summary>
    /// While true, getBloc leaves the pass counters alone, and the first normal pick with no linked
    /// follower becomes the tutorial bloc.
    /// </summary>
    public bool bTutorial;
    public static bool preLoadComplete = false;

    /// <summary>
    /// eventInitialized is raised at loading step 4, after the first scene is built; eventReset is
    /// raised after each ResetLevel rebuild.
    /// </summary>
    public static event Action eventInitialized;
    public static event Action eventReset;
    
    private GameObject _player;
    /// <summary>
    /// Number of blocs laid end to end by both scene builders; Update keeps the count steady by
    /// spawning one bloc for each one it despawns.
    /// </summary>
    public int _MaxSceneBlocs = 7;

    private bool tutorialFinished;

    /// <summary>
    /// Pool entry. Because it is a struct, changing available on a local copy has no effect until
    /// the copy is written back into the list, as spawn and despawn do.
    /// </summary>
    public struct MyBloc
    {
        public Bloc bloc;
        public Transform transform;
        public bool available;
    }

    /// <summary>
    /// Names of blocs that may be picked at random for one run state, bucketed by each bloc's
    /// difficulty value.
    /// </summary>
    public class CandidatesByDifficulty
    {
        public Dictionary<int, List<string>> candidates;

        /// <summary>
        /// Scratch lists reused on every GetBloc call; the chosen name is returned before the next
        /// call clears them.
        /// </summary>
        private List<string> aux;
        private List<string> toRemove;

        public CandidatesByDifficulty()
        {
            candidates = new Dictionary<int, List<string>>();
            aux = new List<string>();
            toRemove = new List<string>();
        }

        /// <summary>
        /// Creates the bucket for a difficulty the first time that difficulty is seen.
        /// </summary>
        public void Add(string name, int difficulty)
        {
            if (!candidates.ContainsKey(difficulty))
                candidates[difficulty] = new List<string>();
            candidates[difficulty].Add(name);
        }

        /// <summary>
        /// True only when no difficulty bucket has been created.
        /// </summary>
        public bool isEmpty()
        {
            return candidates.Count == 0;
        }

        /// <summary>
        /// nGK caps the difficulty: 1 draws from bucket 1, 2 from buckets 1 and 2, and any other
        /// value, zero or negative included, from 1 to 3. Higher buckets are never read. A name is
        /// dropped if any of its pooled instances is in use, even when another instance is free.
        /// Example: {1:[a], 2:[b]}, nGK 2, b on screen gives aux [a] and returns "a". Returns
        /// string.Empty when nothing is left.
        /// </summary>
        public string GetBloc(int nGK,Dictionary<string, List<MyBloc>> blocs)
        {
            aux.Clear();

            if (nGK == 1)
            {
                if (candidates.ContainsKey(1))
                    aux.AddRange(candidates[1]);
            }
            else if (nGK == 2)
            {
                if (candidates.ContainsKey(1))
                    aux.AddRange(candidates[1]);
                if (candidates.ContainsKey(2))
                    aux.AddRange(candidates[2]);
            }
            else {
                if (candidates.ContainsKey(1))
                    aux.AddRange(candidates[1]);
                if (candidates.ContainsKey(2))
                    aux.AddRange(candidates[2]);
                if (candidates.ContainsKey(3))
                    aux.AddRange(candidates[3]);
            }

            toRemove.Clear();

            for (int i = 0; i < aux.Count; i++)
            {
                string key = aux[i];
                // Every candidate name must be a key of blocs; load builds the candidates only
                // from keys of _blocs, so the lookup finds them.
                List<MyBloc> blocsV = blocs[key];

                for (int j = 0; j < blocsV.Count; j++)
                {
                    if (blocsV[j].available == false)
                        toRemove.Add(key);
                }
            }

            if (toRemove.Count > 0)
            {
                // RemoveAll drops every copy of a name, so a name added to toRemove by several
                // busy instances is handled the same as one added once.
                aux.RemoveAll((item) => toRemove.Contains(item));
            }

            if (aux.Count == 0)
                return string.Empty;
            
            // The int overload of Random.Range excludes its maximum, giving a uniform index from 0
            // to Count-1.
            return aux[UnityEngine.Random.Range(0, aux.Count)];
        }
    }

    #region state

    /// <summary>
    /// Active blocs in placement order, rearmost first; new blocs are appended at the far end.
    /// </summary>
    private List<Bloc> _sceneBlocs;

    private int blocsPassed;
    
    /// <summary>
    /// Raised by every getBloc call outside the tutorial and outside death rebuilds;
    /// CheckTransition subtracts the GlobalData.blocStarting* value for the current area to tell
    /// how long the player has been there.
    /// </summary>
    private int totalBlocsPassed;
    /// <summary>
    /// Counts only picks made while GlobalData.spawnNormal is true.
    /// </summary>
    private int totalBlocsPassedNormal;

	// blocs = all able to blocs (many bocs for each transit type)
    private Dictionary<string, List<MyBloc>> _blocs;
    private List<string> keyList;
    /// <summary>
    /// Filled by load; a run state with no eligible names gets no entry, and getBloc then returns
    /// null for it.
    /// </summary>
    private Dictionary<GlobalData.RUN_STATE, CandidatesByDifficulty> blocCandidates = new Dictionary<GlobalData.RUN_STATE, CandidatesByDifficulty>();
    private List<int> lastAppearedIdentifiers = new List<int>();

	private StringBuilder stringBuilder;
	private bool init;

    /// <summary>
    /// While set, getBloc emits only empty blocs and counts them in nextLastEmptyN until a
    /// speed-based limit is reached.
    /// </summary>
    private bool nextLastEmpty;
	/// <summary>
	/// Set by CheckTransition while an area change is due but blocked; every bloc placed during
	/// that time gets NoPowerUpShoot.
	/// </summary>
	private bool noPowerUpFromNowOn;
    private bool tutorialStarted;
    private int nextLastEmptyN;
    /// <summary>
    /// Set when a transition bloc is returned; the next pick records totalBlocsPassed as the start
    /// of the new area instead of checking for another transition.
    /// </summary>
    private bool startCountNext;

    #endregion

    #region methods

    public List<Bloc> getSceneBlocs()
    {
        return _sceneBlocs;
    }

    int id = 0;
    public bool GetInit()
    {
        return init;
    }

    public bool GetNoPowerUpFromNowOn()
    {
        return noPowerUpFromNowOn;
    }

    void SetIdentifier(Bloc b)
    {
        b.SetIdentifier(id);
    }
    
	/// <summary>
	/// Acts through GlobalData.wgen rather than this instance, stores the completion flag with
	/// Keys.SetInt and hides the drink UI.
	/// </summary>
	public void TutorialFinished()
	{
        Debug.Log("TutorialFinished");
		
		GlobalData.pc.setInitialMS ();
		GlobalData.wgen.bTutorial = false;
		GlobalData.wgen.tutorialFinished = true;

        Keys.SetInt("TUTORIAL_COMPLETED", 1);

        GlobalData.ui.uiGame.ShowDrink(false);
    }

    #endregion


    #region "unity methods"
    
    /// <summary>
    /// Advances by one each frame until init is set.
    /// </summary>
    int loadingStep = 0;

    private int N_accelerate = 4;

    /// <summary>
    /// Only resets state. The pool and the scene are built over later frames by Update.
    /// </summary>
    void Start()
    {
        tutorialFinished = false;
        tutorialStarted = false;
        _sceneBlocs = new List<Bloc>();

        noPowerUpFromNowOn = false;
        N_accelerate = 4;
        nextLastEmpty = false;
        _blocs = new Dictionary<string, List<MyBloc>>();
        init = false;
        stringBuilder = new StringBuilder();
        blocsPassed = 0;
        totalBlocsPassed = 0;
        totalBlocsPassedNormal = 0;

        _player = GlobalData.player;

        InterstialManager.showInterstitial(InterstialManager.KeyPoint.PostLoadScreen);
    }

    /// <summary>
    /// Before init, each frame runs at most one loading action chosen by loadingStep: 1 starts the
    /// UI, 2 fills the pool, 3 builds the scene, 4 raises eventInitialized and shows home, 8
    /// removes the splash, and 11 unloads assets and sets init. The other steps only advance the
    /// progress bar. After init, blocs are recycled.
    /// </summary>
    void Update()
    {
        if (!init)
        {
            if (loadingStep == 1)
            {
                preLoadComplete = true;
                Debug.Log("Preload ended @ " + (Time.time - GlobalData.timePreloadStart) + " seconds");
                Time.timeScale = 1.0f;
                GlobalData.ui.start();
                GlobalData.ui.txSplash.gameObject.SetActive(true);
            }
            if (loadingStep == 2)
            {
                load();
            }
            if (loadingStep == 3)
            {
                createScene();

            }
            if (loadingStep == 4)
            {
                // signal that world has initialized
                if(eventInitialized != null)
                    eventInitialized();

                GlobalData.ui.SetState(UI.STATE.HOME);
                GlobalData.ui.txSplash.gameObject.SetActive(true);
            }
            if (loadingStep == 8)
            {
                GlobalData.ui.spLoading = null;
                DestroyImmediate(GlobalData.ui.txSplash.gameObject);
                
                GlobalData.ui.GetComponent<UIPanel>().Refresh();
                GlobalData.ui.GetComponent<UIPanel>().UpdateAnchors();
            }
            if (loadingStep == 11)
            {
                Resources.UnloadUnusedAssets();
                init = true;
                return;
            }

            // Progress is loadingStep/8, so step 4 shows 0.5. Step 8 nulls spLoading before this
            // check, so the bar stops at 7/8.
            if (GlobalData.ui.spLoading != null)
                GlobalData.ui.spLoading.fillAmount = ((0f + loadingStep) / (8f));

            loadingStep += 1;
        }
        else
        {
            GlobalData.ui.uiGame.UpdateLabels();

            // While the player is dead, nothing is recycled; createSceneFromDeath rebuilds the row
            // instead.
            if (GlobalData.status == PlayerController.STATE.DIE)
                return;

            // A bloc is recycled once the player's z passes its far edge plus 5. A bloc centred at
            // 20 with depth 10 goes when the player is beyond 30. The break limits this to one
            // bloc per frame, because despawnBloc shifts the remaining indices.
            for (int i = 0; i < _sceneBlocs.Count; i++)
            {
                if (_sceneBlocs[i] == null)
                    continue;
                if (_player.transform.position.z > _sceneBlocs[i].getPosition().z + _sceneBlocs[i]._depth * 0.5f + 5)
                {
                    despawnBloc(i);
                    spawnNewBloc();
                    break;
                }
            }

            // Shows the initial shot the first time the rearmost bloc is this street entrance;
            // bInitialShotShown stops it from repeating.
            if (_sceneBlocs[0] != null && _sceneBlocs[0].name == "street_entrance_0_A_5" && !bInitialShotShown)
            {
                transtoStreet = false;
                GradesMakeCool.started = false;
                GlobalData.ui.uiGame.ShowInitialShot();
                bInitialShotShown = true;
            }
        }
    }
    public bool bInitialShotShown = false;
    public static bool transtoStreet = false;

    #endregion

    #region generation of blocs

    /// <summary>
    /// Pools every active child Bloc under its GameObject name, so children that share a name
    /// become several instances of one key. It then files starting, non-empty names into per-area
    /// candidates and deactivates all children, so that only spawn makes blocs visible.
    /// </summary>
    void load()
    {
		Bloc[] blocs = gameObject.GetComponentsInChildren<Bloc>();
        for (int i = 0; i < blocs.Length; i++)
        {
            if (!blocs[i].gameObject.activeSelf)
                continue;

            Transform t = blocs[i].transform;
            if (!t.gameObject.activeSelf)
                continue;
            if (!_blocs.ContainsKey(t.name))
            {
                _blocs[t.name] = new List<MyBloc>();
            }
            MyBloc b;
			b.transform = t;
            b.available = true;
            b.bloc = t.GetComponent<Bloc>();
            _blocs[t.name].Add(b);
        }
        
        // prepare candidates per RUN_STATE
        blocCandidates.Clear();
        int unique_str_cand = 0;
        int unique_park_cand = 0;
        int unique_stadium_cand = 0;

        keyList = new List<string>(_blocs.Keys);

        for (int i = 0; i < keyList.Count; i++)
        {
            List<MyBloc> blocV = _blocs[keyList[i]];
			// The last instance of each name decides the starting flag and difficulty for the
			// whole name.
			if (blocV [blocV.Count - 1].bloc.starting && !keyList [i].Contains ("empty")) {
				// Names are tested for "park", then "camp", then "street", so a name holding two
				// of these goes to the first match. Entrance names are left out because
				// CheckTransition spawns them by name, and street tutorial and start names because
				// getBloc does.
				if (keyList[i].Contains("park") && !keyList[i].Contains("entrance"))
                {
					unique_park_cand++;
                    if (!blocCandidates.ContainsKey(GlobalData.RUN_STATE.PARKING))
                        blocCandidates[GlobalData.RUN_STATE.PARKING] = new CandidatesByDifficulty();
                    blocCandidates[GlobalData.RUN_STATE.PARKING].Add(keyList[i], blocV[blocV.Count - 1].bloc.difficulty);
                }
				else if(keyList[i].Contains("camp") && !keyList[i].Contains("entrance"))
                {
                    unique_stadium_cand++;
                    if (!blocCandidates.ContainsKey(GlobalData.RUN_STATE.STADIUM))
                        blocCandidates[GlobalData.RUN_STATE.STADIUM] = new CandidatesByDifficulty();
                    blocCandidates[GlobalData.RUN_STATE.STADIUM].Add(keyList[i], blocV[blocV.Count - 1].bloc.difficulty);
                }
				else if(keyList[i].Contains("street") && !keyList[i].Contains("entrance") && !keyList[i].Contains("tutorial") && !keyList[i].Contains("start"))
                {
                    unique_str_cand++;
                    if (!blocCandidates.ContainsKey(GlobalData.RUN_STATE.STREET))
                        blocCandidates[GlobalData.RUN_STATE.STREET] = new CandidatesByDifficulty();
                    blocCandidates[GlobalData.RUN_STATE.STREET].Add(keyList[i], blocV[blocV.Count - 1].bloc.difficulty);
				}
			}
		}

        Debug.Log("Street unique blocs = " + unique_str_cand);
        Debug.Log("Park unique blocs = " + unique_park_cand);
        Debug.Log("Stadium unique blocs = " + unique_stadium_cand);
        
		// Deactivates every direct child, including any that hold no Bloc.
		for (int i = 0; i < transform.childCount; i++) { // quit all blocs
			Transform t = transform.GetChild (i);
			t.gameObject.SetActive (false);
		}
	}

    public void ResetLevel()
    {
        GlobalData.init();     

        createScene();
        if (eventReset != null)
            eventReset();
    }

    public void Accelerate()
    {
		GlobalData.pc.accelerate ();
    }

	/// <summary>
	/// Frees the instance and removes it from the list; Update calls spawnNewBloc straight after to
	/// keep the row full.
	/// </summary>
	void despawnBloc(int toRemove)
	{
        despawn(_sceneBlocs[toRemove].transform);

        _sceneBlocs.RemoveAt(toRemove);
	}

    /// <summary>
    /// Falls back to the current area's empty bloc when getBloc returns null. The new bloc sits
    /// flush behind the last one: a last bloc at z 40 with depth 10 and a new bloc of depth 20 give
    /// 40 + 5 + 10 = 55.
    /// </summary>
    void spawnNewBloc()
    {
        var g = getBloc(false);
        if (g == null)
        {
			g = spawn(getEmptyBloc());
			if (!g) {
				Debug.Log ("critical error");
				return;
			}
		}            

        Bloc b = g.GetComponent<Bloc>();
        b.setPreviousBloc(_sceneBlocs[_sceneBlocs.Count - 1]);
        Vector3 nextPosition = Vector3.zero;
        nextPosition.z = _sceneBlocs[_sceneBlocs.Count - 1].getPosition().z + _sceneBlocs[_sceneBlocs.Count - 1]._depth / 2 + b._depth / 2;
        b.setPosition(nextPosition);
        b.initialize();

        // Fires on the bloc placed exactly halfway through the stadium stretch; with
        // blocsStadiumToStreet 10, integer division gives the bloc where totalBlocsPassed minus
        // blocStartingStadium equals 5.
        if (GlobalData.runState == GlobalData.RUN_STATE.STADIUM && totalBlocsPassed - GlobalData.blocStartingStadium == GlobalData.blocsStadiumToStreet / 2)
        {
            b.MakeHalfCourt();
        }

        if (noPowerUpFromNowOn)
        {
            b.NoPowerUpShoot();
        }

		_sceneBlocs.Add(b);
    }

    /// <summary>
    /// Resets every counter, GlobalData area start and flag for a new run, despawns the current
    /// row, then lays _MaxSceneBlocs blocs starting at z 0, the first from getBloc(true), which is
    /// the start bloc.
    /// </summary>
    public void createScene()
    {
        StaticObjectManager.ResetCoins();
        lastAppearedIdentifiers.Clear();

        GlobalData.runState = initialRunState;
        tutorialStarted = false;
        tutorialFinished = false;
        noPowerUpFromNowOn = false;
        nextLastEmpty = false;
        nextLastEmptyN = 3;
        startCountNext = false;

        N_accelerate = 4;

        blocsPassed = 0;
        totalBlocsPassed = 0;
        totalBlocsPassedNormal = 0;

        GlobalData.blocStartingParking = 0;
        GlobalData.blocStartingStreet = 0;
        GlobalData.blocStartingStadium = 0;

        for (int i = 0; i < _sceneBlocs.Count; i++)
        {
			despawn(_sceneBlocs[i].transform);
        }
        _sceneBlocs.Clear();
        
        // currentZ -1 marks "no previous bloc", so the first bloc goes to z 0 and each later one
        // is chained flush to the one before it.
        float currentZ = -1f;
        float currentD = -1f;

        for (int i = 0; i < _MaxSceneBlocs; i++)
        {
            GameObject g = getBloc(i == 0 ? true : false);
			if (!g) {
				g = spawn (getEmptyBloc ());
				if (!g) {
					Debug.Log ("critical error");
					return;
				}
			}

            Bloc b = g.GetComponent<Bloc>();
            b.setPreviousBloc(i == 0 ? null : _sceneBlocs[i - 1]);
            Vector3 nextP = new Vector3(0f, 0f, currentZ == -1f ? 0f : currentZ + currentD / 2f + b._depth / 2f);
            b.setPosition(nextP);
            b.initialize();

            if (noPowerUpFromNowOn)
            {
                b.NoPowerUpShoot();
            }

            currentZ = nextP.z;
            currentD = b._depth;
            _sceneBlocs.Add(b);
        }
    }

    private static bool isStadiumEntrance = false;

    /// <summary>
    /// Rebuilds the row after death but keeps the pass counters and area starts, so the transition
    /// timing carries on. _sceneBlocs must be non-empty, because the area is read from its first
    /// entry.
    /// </summary>
    public void createSceneFromDeath(bool _isStadiumEntrance = false)
    {
        StaticObjectManager.ResetCoins();

        noPowerUpFromNowOn = false;
        nextLastEmpty = false;
        nextLastEmptyN = 0;
        startCountNext = false;

        isStadiumEntrance = _isStadiumEntrance;

        if (bTutorial)
        {
            tutorialStarted = false;
            tutorialFinished = false;
        }

        for (int i = 0; i < _sceneBlocs.Count; i++)
        {
			despawn(_sceneBlocs[i].transform);
        }
        // Read before Clear, so the respawn stays in the area of the rearmost bloc.
        GlobalData.RUN_STATE runState = _sceneBlocs[0].runState;

        GlobalData.runState = runState;

        _sceneBlocs.Clear();

        float currentZ = -1f;
        float currentD = -1f;

        for (int i = 0; i < _MaxSceneBlocs; i++)
        {
            // Number of leading empty blocs, scaled by speed. At speed 20, floor(6 - 1) = 5, so
            // indices 0 to 5 are empty. At speed 3 the result is -1, so even index 0 is a normal
            // pick.
            int nZeroes = Mathf.FloorToInt(0.3f * GlobalData.pc._movementSpeed - 1);
            GameObject g = null;
            if (_isStadiumEntrance)
            {
                g = getBloc(i == 0 ? true : false, true, runState);
            }
            else {
                g = getBloc(i <= nZeroes ? true : false, true, runState);
            }

            if (!g)
            {
                g = spawn(getEmptyBloc());
                if (!g)
                {
                    Debug.Log("critical error");
                    return;
                }
            }

            Bloc b = g.GetComponent<Bloc>();
            b.setPreviousBloc(i == 0 ? null : _sceneBlocs[i - 1]);
            Vector3 nextP = new Vector3(0f, 0f, currentZ == -1f ? 0f : currentZ + currentD / 2f + b._depth / 2f);
            b.setPosition(nextP);
            b.initialize();
            if (noPowerUpFromNowOn)
            {
                b.NoPowerUpShoot();
            }

            currentZ = nextP.z;
            currentD = b._depth;
            _sceneBlocs.Add(b);
        }

        // Puts the player at x 2, 5 units behind the centre of the first bloc, which is the
        // after-death stadium entrance.
        if (_isStadiumEntrance)
        {
            Vector3 p = GlobalData.player.transform.position;
            p.z = _sceneBlocs[0].transform.position.z - 5;
            p.x = 2;

            GlobalData.player.transform.position = p;
        }

    }

    /// <summary>
    /// Called once for each placed bloc. Initial calls give start or empty blocs. When
    /// GlobalData.spawnNormal is false, only empties, transitions or entrance followers are
    /// returned. Otherwise a linked follower, the tutorial bloc, a transition or a random candidate
    /// is used. Returning null makes the caller spawn an empty bloc.
    /// </summary>
    GameObject getBloc(bool initial, bool fromDeath = false, GlobalData.RUN_STATE playerRunState = GlobalData.RUN_STATE.STREET)
    {
        // Initial calls count too, so a fresh createScene outside the tutorial ends with
        // totalBlocsPassed equal to _MaxSceneBlocs, which is 7 by default, while every
        // blocStarting* is 0.
        if (!fromDeath && !bTutorial)
        {
            totalBlocsPassed++;
        }

        if (initial)
        {
            if (fromDeath)
            {
                if (WorldGen.isStadiumEntrance)
                {
                    WorldGen.isStadiumEntrance = false;
                    noPowerUpFromNowOn = false;
                    startCountNext = true;
                    GlobalData.runState = GlobalData.RUN_STATE.STADIUM;
                    return spawn("camp_afterdeathentrance_0_A_0");
                }
                else
                {
                    // An area other than these three falls through to the street start bloc below.
                    switch (playerRunState)
                    {
                        case GlobalData.RUN_STATE.STREET: return spawn("street_empty");
                        case GlobalData.RUN_STATE.PARKING: return spawn("park_empty");
                        case GlobalData.RUN_STATE.STADIUM: return spawn("camp_empty");
                    }
                }
            }
            return spawn("street_start_empty_A_0");
        }

        if (!GlobalData.spawnNormal)
        {
            // case falling ball
            if (nextLastEmpty)
            {
                nextLastEmptyN++;
                // For example, speed 15 gives n = floor(3 + 2) = 5. The counter restarts at 0, so
                // five empty blocs follow, and the fifth also switches spawnNormal back on.
                int n = Mathf.FloorToInt(0.2f * GlobalData.pc.getMovementSpeed() + 2);
                if (nextLastEmptyN >= n)
                {
                    nextLastEmpty = false;
                    GlobalData.spawnNormal = true;
                }
                return spawn(getEmptyBloc());
            }

            Bloc last = _sceneBlocs[_sceneBlocs.Count - 1];
            // topZ is the last bloc's centre plus one depth, so the test covers the stretch from
            // its far edge out to one more depth. If the power-shot fall point lies there, the
            // following blocs are kept empty.
            float topZ = last.getPosition().z + last._depth / 2f + last._depth / 2f;
            if(GlobalData.powerShootZFall < topZ + last._depth / 2f && 
                GlobalData.powerShootZFall > topZ - last._depth / 2f)
            {
                nextLastEmpty = true;
                nextLastEmptyN = 0;
            }


            Bloc lastbloc = _sceneBlocs[_sceneBlocs.Count - 1];
            if (startCountNext)
            {
                if (GlobalData.runState == GlobalData.RUN_STATE.PARKING)
                    GlobalData.blocStartingParking = totalBlocsPassed;
                else if (GlobalData.runState == GlobalData.RUN_STATE.STREET)
                    GlobalData.blocStartingStreet = totalBlocsPassed;
                else if (GlobalData.runState == GlobalData.RUN_STATE.STADIUM)
                    GlobalData.blocStartingStadium = totalBlocsPassed;
                startCountNext = false;
            }
            else if(!lastbloc.name.Contains("camp") && !lastbloc.name.Contains("park"))
            {
                string transBloc = CheckTransition();
                if (transBloc != string.Empty)
                {
                    return spawn(transBloc);
                }
            }

            // An entrance bloc that lists followers hands over to one of them.
            if (lastbloc.name.Contains("entrance") && lastbloc.nextBloc.Count > 0)
            {
                return spawn(lastbloc.GetRandomNextBloc().name);
            }

            return spawn(getEmptyBloc());
        }

        //--- case normal
        if (!fromDeath && !bTutorial)
        {
            totalBlocsPassedNormal++;
        }

        Bloc last2 = _sceneBlocs[_sceneBlocs.Count - 1];
        string key;
        // A bloc with listed followers decides what comes next; the tutorial, transition and
        // candidate rules apply only when it has none.
        if (last2.nextBloc.Count == 0)
        {
			if (bTutorial && !tutorialStarted) {
				tutorialStarted = true;
                return spawn("street_tutorial_A_" + tutorialStartBloc);
			}
            if (startCountNext)
            {
                // we are in the begining of a new runState
                if (GlobalData.runState == GlobalData.RUN_STATE.PARKING)
                    GlobalData.blocStartingParking = totalBlocsPassed;
                else if (GlobalData.runState == GlobalData.RUN_STATE.STREET)
                    GlobalData.blocStartingStreet = totalBlocsPassed;
                else if (GlobalData.runState == GlobalData.RUN_STATE.STADIUM)
                    GlobalData.blocStartingStadium = totalBlocsPassed;
                startCountNext = false;
            }
            else
            {
                string transBloc = CheckTransition();
                if (transBloc != string.Empty)
                {
                    return spawn(transBloc);
                }
            }

            if (blocCandidates.Count == 0)
                return null;

            if (!blocCandidates.ContainsKey(GlobalData.runState))
                return null;

            var candidates = blocCandidates[GlobalData.runState];

            if (!candidates.isEmpty())
            {
                // GlobalData.penaltyNum is passed as the difficulty cap described on GetBloc.
                key = candidates.GetBloc(GlobalData.penaltyNum, _blocs);
                if (key == string.Empty)
                    return null;
            }
            else
            {
                return null;
            }
        }
        else
        {
            key = last2.GetRandomNextBloc().name;
        }

        return spawn(key);
    }

    /// <summary>
    /// Moves through street, parking, stadium and back to street once the blocs passed since the
    /// area started reach the area's GlobalData limit. Leaving the street is unconditional. The
    /// other two areas wait for CanTransition and set noPowerUpFromNowOn meanwhile. For example,
    /// with blocStartingStreet 0 and blocsStreetToParking 20, the call where totalBlocsPassed
    /// reaches 20 returns the park entrance.
    /// </summary>
    string CheckTransition()
    {
        switch(GlobalData.runState)
        {
            case GlobalData.RUN_STATE.STREET:
                {
                    if (totalBlocsPassed - GlobalData.blocStartingStreet >= GlobalData.blocsStreetToParking)
                    {
						noPowerUpFromNowOn = false;
                        GlobalData.runState = GlobalData.RUN_STATE.PARKING;
                        startCountNext = true;

                        return "park_entrance_0_A_0";
                    }
                }
                break;
            case GlobalData.RUN_STATE.PARKING:
                {
                    if (totalBlocsPassed - GlobalData.blocStartingParking >= GlobalData.blocsParkingToStadium)
                    {
                        if (!CanTransition())
                        {
                            noPowerUpFromNowOn = true;
                        }
                        else
                        {
                            noPowerUpFromNowOn = false;
                            startCountNext = true;
                            GlobalData.runState = GlobalData.RUN_STATE.STADIUM;
                            return "camp_entrance_0_A_0";
                        }

                    }
                }
                break;
            case GlobalData.RUN_STATE.STADIUM:
                {
                    if (totalBlocsPassed - GlobalData.blocStartingStadium >= GlobalData.blocsStadiumToStreet)
                    {
                        if (!CanTransition())
                        {
                            noPowerUpFromNowOn = true;
                        }
                        else
                        {
                            WorldGen.transtoStreet = true;
                            noPowerUpFromNowOn = false;
                            startCountNext = true;
                            GlobalData.runState = GlobalData.RUN_STATE.STREET;
                            return "street_entrance_0_A_0";
                        }
                    }
                }
                break;
        }
        return string.Empty;
    }

    /// <summary>
    /// True only when no scene bloc holds a SHOOT_BALL power-up, the player is not in
    /// POWER_UP_SHOOT, and no power shot is pending.
    /// </summary>
    bool CanTransition()
    {
        bool hasShootBall = false;
        bool hasPowerupPickItem = false;
        foreach (Bloc _b in _sceneBlocs)
        {
            if (_b.ContainsPower(PowerUpItem.TYPE.SHOOT_BALL))
            {
                hasShootBall = true;
                break; 
            }
        }
        return !hasShootBall && GlobalData.status != PlayerController.STATE.POWER_UP_SHOOT && 
            !GlobalData.pc.GetPowerShootASAP();
    }

    public bool isInTutorial()
    {
        return bTutorial;
    }

    /// <summary>
    /// Any area other than parking or stadium maps to the street empty bloc.
    /// </summary>
    string getEmptyBloc()
    {
        string s = "";
        switch (GlobalData.runState)
        {
            case GlobalData.RUN_STATE.STREET: s = "street_empty"; break;
            case GlobalData.RUN_STATE.PARKING: s = "park_empty"; break;
            case GlobalData.RUN_STATE.STADIUM: s = "camp_empty"; break;
            default: s = "street_empty"; break;
        }
        return s;
    }

    /// <summary>
    /// Finds the instance by Transform identity among blocs with the same name, marks it free and
    /// deactivates it. An unknown name is logged and ignored.
    /// </summary>
    void despawn(Transform toDespawn)
    {
		if (!_blocs.ContainsKey (toDespawn.name)) {
			Debug.Log ("Error: Key not found");
			return;
		}
        List<MyBloc> listBlocs = _blocs[toDespawn.name];
        for (int i = 0; i < listBlocs.Count; i++)
        {
            MyBloc w = listBlocs[i];
            if (w.transform == toDespawn)
            {
                w.available = true;
                w.transform.gameObject.SetActive(false);
                listBlocs[i] = w;
            }
        }
        _blocs[toDespawn.name] = listBlocs;
    }

    /// <summary>
    /// Hands out the first free instance of a name and marks it in use. It returns null when the
    /// name is unknown or every instance is on screen, and callers then fall back to an empty bloc.
    /// </summary>
    GameObject spawn(string key)
    {
        if (GlobalData.wgen.isInTutorial() && key == "street_entrance_0_A_1")
        {
            transtoStreet = true;
        }

        if (!_blocs.ContainsKey(key))
        {
            Debug.Log("Key not found (this message is harmless)");
            return null;
        }

        List<MyBloc> listBlocs = _blocs[key];
        for (int i = 0; i < listBlocs.Count; i++)
        {
            MyBloc w = listBlocs[i];
            if (w.available == true)
            {
                w.available = false;
                w.transform.gameObject.SetActive(true);
                listBlocs[i] = w;
				return listBlocs [i].transform.gameObject;
            }
        }
        return null;
    }

    public int getTotalBlocsPassedNormal()
    {
        return totalBlocsPassedNormal;
    }
    #endregion
}
