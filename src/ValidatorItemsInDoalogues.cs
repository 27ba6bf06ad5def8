/*
 * Editor-only consistency check run from the asset's context menu. For each config in FirstDialog
 * and then in Dialogs, it checks three things: no item appears twice, every item is in
 * _allUsingItems, and every item in _allUsingItems is used. It logs "All good" for each config
 * that passes. The first error found ends the whole check, so later configs are not examined.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "ValidatorItemsInDoalogues", menuName = "Dialogues/ValidatorItemsInDoalogues", order = 1)]
public class ValidatorItemsInDoalogues : ScriptableObject
{
    [SerializeField]
    private List<Item> _allUsingItems;

    public List<DialogueConfig> FirstDialog;
    public List<DialogueConfig> Dialogs;

    [ContextMenu("CheckAllItems")]
    public void CheckAllItems()
    {
        foreach (var dialog in FirstDialog)
        {
            var items = dialog.GetAllItems();

            // Grouping by the item itself finds any item listed twice across the golden, rooten,
            // silver, bronze and wood slots of one config.
            foreach (var group in items.GroupBy(x => x).Where(g => g.Count() > 1))
            {
                if (group.Count() > 1)
                {
                    Debug.LogError(dialog + " contains Duplicates: " + group.ElementAt(0).name);
                    return;
                }
            }

            // Except uses set semantics, so duplicates do not affect these two comparisons.
            foreach (var item in items.Except(_allUsingItems))
            {
                Debug.LogError(dialog.name + " has unused item : " + item.name);
                return;
            }

            // Only the first master-list item missing from this config is reported before the
            // check returns.
            foreach (var item in _allUsingItems.Except(items))
            {
                if (_allUsingItems.Contains(item))
                {
                    Debug.LogError(dialog.name + " not have item: " + item.name);
                }
                return;
            }

            Debug.Log("All good");
        }

        foreach (var dialog in Dialogs)
        {
            var items = dialog.GetAllItems();

            foreach (var group in items.GroupBy(x => x).Where(g => g.Count() > 1))
            {
                if (group.Count() > 1)
                {
                    Debug.LogError(dialog + " contains Duplicates: " + group.ElementAt(0).name);
                    return;
                }
            }

            foreach (var item in items.Except(_allUsingItems))
            {
                Debug.LogError(dialog.name +  " has unused item : " + item.name);
                return;
            }

            foreach (var item in _allUsingItems.Except(items))
            {
                if (_allUsingItems.Contains(item))
                {
                    Debug.LogError(dialog.name + " not have item: " + item.name);
                }
                return;
            }

            Debug.Log("All good");
        }
    }
}
