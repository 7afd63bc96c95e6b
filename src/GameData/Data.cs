/*
 * Loads every game definition once into static tables and serves lookups by category and name.
 * _load sets up an ObjectReader with serializers for img_, ref_ and snd_ elements and a LocDB
 * localizer. It then reads each data file into an array indexed by DataType, along with the level
 * list, globals and child-mode settings, calls ResourceResolver.doResolve, and finally builds
 * three spawn patterns from prefab child positions. Either get overload starts the load on first
 * use if create has not run. Initialized means only that globals is non-null, and globals is
 * assigned before childMode, resolving and patterns, so a get call made during those later steps
 * does not start a second load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ttSerialize;
using GameData.Upgrades;

namespace GameData
{
    class Data
    {
		public const string MONEY_GOLD = "Gold";
		public const string MONEY_SILVER = "Silver";

        /// <summary>
        /// One array per DataType, indexed by the enum's integer value; slots are filled only for
        /// the categories _load reads.
        /// </summary>
        static NamedData[][] _data  		= new NamedData[(int)DataType.Count][];
        static public GameGlobalsData 	globals 	= null;
        static public LevelDesc[] 		levels 		= null;
        static public SpawnPattern[] 	patterns 	= null;
        static public ChildModeData 	childMode	= null;

        /// <summary>
        /// Returns a whole category cast to T, loading on demand first; Cast is lazy, so an entry
        /// that is not a T throws only when the sequence is enumerated.
        /// </summary>
        static public IEnumerable<T> get<T>(DataType t) where T : NamedData
        {
			if(!Initialized)
			{
				Debug.Log("GameData: loading on-demand!");
				_load();
			}

			var objs = _data[(int)t];
            return objs.Cast<T>();
        }

        /// <summary>
        /// Finds one entry by exact name; returns null when no name matches or when the match is
        /// not a T, because of the as cast.
        /// </summary>
        static public T get<T>(string name, DataType t) where T : NamedData
        {
			if(!Initialized)
			{
				Debug.Log("GameData: loading on-demand!");
				_load();
			}
			
			// Autodetect tries the categories in enum order and returns the first hit, so a name
			// present in two categories resolves to the one with the lower DataType value.
			if (t == DataType.Autodetect)
            {
                for (int i = 0; i < (int)DataType.Count; ++i)
                {
                    var r = get<T>(name, (DataType)i);
                    if (r != null)
                        return r;
                }

                return null;
            }
            else
            {
                var objs = _data[(int)t];

                return objs.FirstOrDefault(x => x.name == name) as T;
            }
        }

        /// <summary>
        /// Eager load; once globals is set, a later call returns without reading anything.
        /// </summary>
        static public void create()
        {
			if(Initialized)
				return;
			
			_load();
        }
		
		static private void _load()
		{
			float start_realtime = Time.realtimeSinceStartup;
			
            // The serializers and the localizer are registered before the first read call, so
            // every file below is parsed with them.
            var r = new ObjectReader(false);

            r.register(new Serializer_Image());
            r.register(new Serializer_Reference());
            r.register(new Serializer_Sound());

            r.setLocalizer(new LocDB_Localizer());

            // Each read result is cast to the expected array or type; a file whose root object has
            // a different type throws InvalidCastException at this point.
            _data[(int)DataType.PlayerTurret] = (NamedData[])r.read("data/game/player_turrets");
            _data[(int)DataType.Enemy] = (NamedData[])r.read("data/game/enemies");
            _data[(int)DataType.Building] = (NamedData[])r.read("data/game/buildings");
            _data[(int)DataType.Upgrade] = (NamedData[])r.read("data/game/upgrades");
            _data[(int)DataType.Ability] = (NamedData[])r.read("data/game/abilities");
            _data[(int)DataType.Achievment] = (NamedData[])r.read("data/game/achievments");
            _data[(int)DataType.Base] = (NamedData[])r.read("data/game/base");
            _data[(int)DataType.Difficulty] = (NamedData[])r.read("data/game/difficulty");

            levels = (LevelDesc[])r.read("data/levels/level_list");
            globals = (GameGlobalsData)r.read("data/game/globals");
			
			childMode = (ChildModeData)r.read("data/game/child_mode");

            // Called only after every table, the level list, globals and child-mode data have been
            // assigned.
            ResourceResolver.doResolve();

            // patterns
            {
                // Builds one pattern per SpawnPatternType value 0, 1 and 2; the prefab path
                // appends the enum value's name to patterns/p.
                patterns = new SpawnPattern[3];

                for (int i = 0; i < 3; ++i)
                {
                    var obj = ttExtensions.loadPrefab("patterns/p" + (SpawnPatternType)i);

                    var poss = new List<Vector3>();
                    var bounds = new Bounds();
                    for (int j = 0, cj = obj.transform.childCount; j < cj; ++j)
                    {
                        var child = obj.transform.GetChild(j);
                        var pos = child.transform.localPosition;

                        poss.Add(pos);
                        // The first child sets the center, so the box grows only around child
                        // positions and need not include the origin; e.g. children at (2,0,0) and
                        // (4,0,0) give center (3,0,0) and size (2,0,0). A prefab with no children
                        // leaves an empty position list and default bounds.
                        if (j == 0)
                            bounds.center = pos;
                        else
                            bounds.Encapsulate(pos);
                    }

                    patterns[i] = new SpawnPattern()
                    {
                        positions = poss.ToArray(),
                        bounds = bounds,
                    };
                }
            }
            float end_realtime = Time.realtimeSinceStartup;
            Debug.Log("Resources loaded in " + (end_realtime - start_realtime) + " s");
		}

        /// <summary>
        /// True once _load has assigned globals; get and create check it so the data is not loaded
        /// twice.
        /// </summary>
        static public bool Initialized { get { return globals != null; } }
    }
}
