/*
 * Runs the loadout screen before a battle, with a buildings panel and a guns panel, each holding
 * equipped slots and a list of free items. _onAwake creates the panels' item objects from prefabs
 * and, when no battle is running, fills them from the menu profile; every show fills them again.
 * Assigning an item to a slot runs a callback that resolves a duplicate by icon, writes the slot
 * into the profile, saves and rebuilds that panel. onStart closes the window and starts the
 * battle, while back returns to the intermission screen.
 */
using UnityEngine;
using UI;
using GameData.Upgrades;

internal class EquipmentWindow : BaseWindow
{
    public EquipmentSlot       buildingSlotPrefab;
    public EquipmentItem       buildingItemPrefab;
    public EquipmentSlot       gunSlotPrefab;
    public EquipmentItem       gunItemPrefab;
    public EquipmentPanel      pBuildings;
    public EquipmentPanel      pGuns;

    public void onStart()
    {
        // The battle starts from the pop's completion callback, after the window is gone.
        windowManager.popWindow(this, () => GameManager.S.startBattle(false) );
    }

    protected override bool _onProcessBack()
    {
        onBack();

        return true;
    }
    public void onBack()
    {
        GameManager.S.windowManager.popWindow(this, () =>
        {
            // Intermission is pushed with true, which IntermissionWindow reads as a request to
            // open its buildings tab.
            GameManager.S.windowManager.pushWindow(WindowManager.Window.Intermission, true);
        });
    }

    protected override void _onAwake()
    {
        // Item objects are created from the prefabs once per awake, before any profile data fills
        // them.
        pBuildings.createItems(buildingSlotPrefab, buildingItemPrefab);
        pGuns.createItems(gunSlotPrefab, gunItemPrefab);

        // Do not change items if last not finished if battle - game initializes not by menu
        if (GameManager.isGameStarted == true) return;

        // Outside a battle the panels are filled at once; during a battle only the empty item
        // objects exist until the next show.
        _initItems ();
    }

    protected override void _onAferShow(params object[] args)
    {
        _initItems ();
    }

    private void _initItems ()
    {
        Core.Profile prof = GameManager.menuProfile;
        // The current level gates both panels, and each is hidden until the globals' unlock level
        // for its tree is reached.
        int lvl_num = prof.getCurrentLevel();
        GameData.GameGlobalsData globals = GameData.Data.globals;

        // Set item to use and contracts upgrades if possible
        UpgradeData[] bldgs_used = prof.getCurrentBuildings();
        UpgradeData[] bldgs_free = prof.getAvalibleBuildings();
        pBuildings.initSlots(bldgs_used, bldgs_free, (index, data) =>
        {
            // Only items that carry building data are accepted; anything else leaves the slots
            // unchanged.
            if (data.obj.get<GameData.BuildingData>() == null)
                return;

            UpgradeData[] u = prof.getCurrentBuildings();
            for (int i = 0; i < Core.GameConstants.maxBuildingSlots; ++i)
            {
                // A slot that already holds an item with the same icon receives this slot's old
                // item, so one building does not sit in two slots. For example, slots [A,B,C] with
                // B assigned to slot 0 become [B,A,C]. The loop reads maxBuildingSlots entries
                // from the profile array.
                if (i != index && u[i] != null && u[i].icon == data.icon)
                {
                    prof.setCurrentBuilding(i, u[index]);
                }
            }
            prof.setCurrentBuilding(index, data);
            prof.save();

            // The panel is rebuilt from fresh profile arrays, because the arrays captured above
            // are stale after these writes.
            pBuildings.init(prof.getCurrentBuildings(), prof.getAvalibleBuildings());
        });

        // Free items init and show - must be called after profile updates
        pBuildings.initItems (bldgs_used, bldgs_free);

        // Hide elements in inventory if item was not available
        pBuildings.gameObject.SetActive(globals.buildingTreeUnlock <= lvl_num);

        #region Init weapons

        UpgradeData[] wpns_used = prof.getCurrentWeapons();
        UpgradeData[] wpns_free = prof.getAvalibleWeapons();
        pGuns.initSlots(wpns_used, wpns_free, (index, data) =>
        {
            if (data.obj.get<GameData.PlayerTurretData>() == null)
                return;

            UpgradeData[] w = prof.getCurrentWeapons();
            // With two weapon slots, 1-index is the other slot. If it holds the same icon, it
            // takes this slot's old weapon, which swaps them: [G1,G2] with G2 chosen for slot 0
            // becomes [G2,G1].
            if( w[1-index] != null && w[1-index].icon == data.icon )
            {
                prof.setCurrentWeapon(1-index, w[index]);
            }
            prof.setCurrentWeapon(index, data);
            prof.save();

            pGuns.init(prof.getCurrentWeapons(), prof.getAvalibleWeapons());
        });

        pGuns.initItems(wpns_used, wpns_free);

        //show\hide gun tree
        pGuns.gameObject.SetActive(globals.turretTreeUnlock <= lvl_num);

        #endregion
    }
}
