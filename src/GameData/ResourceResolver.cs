/*
 * Defers name-based links until the data set is loaded. Every resolver built while Data is not
 * initialized joins a static registry, and doResolve resolves each one and then clears the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace GameData
{
	public abstract class ResourceResolver
	{
		private static List<ResourceResolver> g_registry = new List<ResourceResolver>();
		public ResourceResolver()
		{
			if (!Data.Initialized) // do not put item during resolve
				g_registry.Add(this);
		}
		
		public static void doResolve()
		{
			foreach (var r in g_registry)
				r.resolve();
			g_registry.Clear();		
		}
		
		public abstract void resolve();
	}
	
	public class DataRef: ResourceResolver
	{
		private string _resName;
		private DataType _resType;
		private NamedData _object;
		
		public DataRef()
		{
		}
		
		public DataRef(string resName, DataType resType)
		{
			_resName = resName.Trim();
			_resType = resType;
			if (Data.Initialized)
				resolve();
		}
		
		/// <summary>
		/// This constructor still runs the base one, so before initialization it is registered, and
		/// resolve later looks the item up again by name.
		/// </summary>
		public DataRef(NamedData item, DataType resType)
		{
			_resName = item.name;
			_resType = resType;
			_object = item;
		}
		
		public T get<T>()
            where T : class
		{
			// Logs when the link was never filled, then returns null.
			if (_object == null)
                Debug.LogError("Link to object is NULL: '" + _resName + "' type=" + _resType);
			return _object as T;
		}

		public bool isValid()
		{
			return _object != null;
		}
		
		public override void resolve()
		{
			_object = Data.get<NamedData>(_resName, _resType); // может вернуть null предупреждения будут ниже
			if (_object == null) {
				throw new Exception("Cannot find resource '" + _resName + "' (" + _resType + ")");
            }
		}
		
		public string getName()
		{
			return _resName;
		}
	}
}
