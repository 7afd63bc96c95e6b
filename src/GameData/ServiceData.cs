/*
 * Connects the game to the ttSerialize reader used by Data._load: a localizer that looks strings
 * up through LocDB, and three serializers that claim XML elements by name prefix. Each beginParse
 * returns null for names it does not own and otherwise strips the four-character prefix to get the
 * target field name. endParse then receives the element text: images and sounds keep it as a plain
 * string, and references wrap it in a DataRef.
 */
using UnityEngine;
using ttCore;
using ttSerialize;

namespace GameData
{
	class LocDB_Localizer : ILocalizer
	{
		public string localize(string str)
		{
			return LocDB.Get(str);
		}
	}
	
	class Serializer_Image : ISerializer
	{
		public ParserObjectInfo beginParse(string localName, System.Collections.Generic.IList<Attribute> attributes, IClassFinder classFinder)
		{
			// E.g. an element named img_icon is claimed here and fills the field icon.
			if(!localName.StartsWith("img_"))
				return null;
			
			return new ParserObjectInfo()
			{
				val = null,
				fieldName = localName.Substring(4),
			};
		}
		
		public void endParse(string elemBody, ParserObjectInfo info)
		{
			info.val = elemBody;
		}
		
		public System.Type getItemClass(ParserObjectInfo info)
		{
			return typeof(string);
		}
	}

	class Serializer_Reference : ISerializer
	{
		public ParserObjectInfo beginParse(string localName, System.Collections.Generic.IList<Attribute> attributes, IClassFinder classFinder)
		{
			if(!localName.StartsWith("ref_"))
				return null;
			
			return new ParserObjectInfo()
			{
				val = null,
				fieldName = localName.Substring(4),
			};
		}
		
		public void endParse(string elemBody, ParserObjectInfo info)
		{
			try
			{
				// Passes Autodetect rather than a fixed category along with the element text.
				info.val = new DataRef(elemBody, DataType.Autodetect);
			}
			catch(System.Exception e)
			{
				// Any failure while building the DataRef is rethrown as a SerializationException
				// that names the offending text and keeps the original as the inner exception.
				throw new SerializationException("Error loading data ref from '" + elemBody + "': " + e.Message, e);
			}
		}
		
		public System.Type getItemClass(ParserObjectInfo info)
		{
			return typeof(DataRef);
		}
	}

	class Serializer_Sound : ISerializer
	{
		public ParserObjectInfo beginParse(string localName, System.Collections.Generic.IList<Attribute> attributes, IClassFinder classFinder)
		{
			if(!localName.StartsWith("snd_"))
				return null;
			
			return new ParserObjectInfo()
			{
				val = null,
				fieldName = localName.Substring(4),
			};
		}
		
		public void endParse(string elemBody, ParserObjectInfo info)
		{
			info.val = elemBody;
		}
		
		public System.Type getItemClass(ParserObjectInfo info)
		{
			return typeof(string);
		}
	}
}
