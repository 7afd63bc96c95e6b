/*
 * Builds equipment slots and store items by cloning prefabs onto placeholder objects, then fills
 * them from arrays of upgrades. createItems must run before init, because init only walks the
 * lists that createItems fills.
 */
using UnityEngine;
using System.Collections.Generic;
using GameData;
using GameData.Upgrades;
using System.Linq;
using System;

class EquipmentPanel : MonoBehaviour, IEquipmentPanel
{
    public GameObject[] equipSlots;
    public GameObject[] storeSlots;

    List<EquipmentSlot> _slots = new List<EquipmentSlot>();
    List<EquipmentItem> _items = new List<EquipmentItem>();

    void Start()
    {

    }

    public void createItems(EquipmentSlot pSlot, EquipmentItem pItem)
    {
        // Placeholders are sorted by name, so list index i and the matching array entry follow
        // name order, not inspector order.
        foreach (var place in equipSlots.OrderBy(x => x.name))
        {
            var obj = UnityEngine.Object.Instantiate<GameObject>(pSlot.gameObject);
            place.transform.parent.addChildResetPRS(obj, place.transform.localPosition);
            var slot = obj.GetExistingComponent<EquipmentSlot>();
            slot.setParentPanel(this);
            _slots.Add(slot);
        }
        foreach (var place in storeSlots.OrderBy(x => x.name))
        {
            var obj = UnityEngine.Object.Instantiate<GameObject>(pItem.gameObject);
            place.transform.parent.addChildResetPRS(obj, place.transform.localPosition);
            var item = obj.GetExistingComponent<EquipmentItem>();
            item.setParentPanel(this);
            _items.Add(item);
        }
    }

    public void initSlots(UpgradeData[] usedSlots, UpgradeData[] usedItems, Action<int, UpgradeData> onItemSet = null)
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            var slot = _slots[i];
            // usedSlots needs one entry for each created slot.
            slot.init(i, usedSlots[i], onItemSet);
        }
    }

    public void initItems(UpgradeData[] usedSlots, UpgradeData[] usedItems)
    {
        for (int i = 0; i < _items.Count; i++)
        {
            var item = _items[i];
            // An item is marked used when it also appears in usedSlots. Example: usedSlots [A,
            // null] and usedItems [A, B] across three cells gives A used, B available and the
            // third cell free.
            bool isUsed = i < usedItems.Length && usedSlots.ToList().Contains(usedItems[i])
                ? true : false;
            item.setItem(i < usedItems.Length ? usedItems[i] : null,
               isUsed);
        }
    }
    public void init(UpgradeData[] usedSlots, UpgradeData[] usedItems)
    {
        // No callback is passed here, so each slot keeps any onItemSet that an earlier initSlots
        // call gave it.
        initSlots(usedSlots, usedItems);
        initItems(usedSlots, usedItems);
    }

}
