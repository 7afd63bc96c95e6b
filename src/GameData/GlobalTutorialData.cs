using ttCore;

namespace GameData
{
    class ShopItemData
    {
        public string name;
        public string nameGooglePlay;
		public string nameAppleAppStore;
		public string nameWindowsStore;
        public int gold;
        public int silver;

        [Localized]
        public string locName;
        [Localized]
        public string locDesc;
    }

    class BulletColorData
    {
		public UnityEngine.Color color = UnityEngine.Color.white;
    }

    class GlobalTutorialData
    {
		public string window	= string.Empty;
		[Localized]
        public string text		= string.Empty;
		public string image		= string.Empty;
	}

    sealed class GameGlobalsData
    {
        public int					turretTreeUnlock;
        public int					buildingTreeUnlock;

        public int					startupSilver;
        public int					startupGold;
		
		public int 					shopConnectionTimeout = 5;

		public string				googleImageUrl;
		public string				amazonImageUrl;

		public string				googleGameUrl;
		public string				amazonGameUrl;

		public int[]				everyDay;
        public ShopItemData[]   	ingameShop;
        public ShopItemData[]   	getJarShop;
		
		public BulletColorData[]	bulletColors;
		
		public GlobalTutorialData[]	tutorial;

        public string getImageUrl()
        {
#if UNITY_ANDROID
			return googleImageUrl;
#elif UNITY_AMAZON
			return amazonImageUrl;
#elif UNITY_IOS || UNITY_TVOS
			return googleImageUrl;
#elif UNITY_WSA
			return googleImageUrl;
#else
			return string.Empty;
#endif
		}
	
		public string getGameUrl()
        {
#if UNITY_ANDROID
			return googleGameUrl;
#elif UNITY_AMAZON
			return amazonGameUrl;
#elif UNITY_IOS || UNITY_TVOS
			return googleGameUrl;
#elif UNITY_WSA
			return googleGameUrl;
#else
			return string.Empty;
#endif
		}
    }
}
