/*
 * Holds a free-villager pool and four task counters (soldier, bread, faith and crown), each from 0
 * to 4. Every count starts at 2, with 2 villagers free. Each Update*Task moves one villager
 * between the pool and a task: x == 1 assigns, x == 0 releases, and any other value changes
 * nothing. The getters feed BarManagement's panic and war formulas. Only soldier changes trigger
 * an immediate war-rate recompute; the other counts are read at the next panic event.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceData : MonoBehaviour
{
    public Text freeVillagerText;
    /// <summary>
    /// Every move shifts one villager between the pool and a task, so the pool plus the four tasks
    /// always totals 10.
    /// </summary>
    private int freeVillager = 2;


    private BarManagement barManagement;


    #region Task Variables

    private int soldierTask = 2;
    private int breadTask = 2;
    private int faithTask = 2;
    private int crownTask = 2;

    /// <summary>
    /// Indicator k is lit while the count is at least k. For example, raising a count from 2 to 3
    /// enables index 3, and lowering it back disables index 3. Index 0 is never changed here.
    /// </summary>
    public Image[] soldierIndicators = new Image[5];
    public Image[] breadIndicators = new Image[5];
    public Image[] faithIndicators = new Image[5];
    public Image[] crownIndicators = new Image[5];

    #endregion

    #region Start Functions
    // Start is called before the first frame update

    void Start()
    {
        // Must be set before any UpdateSoldierTask call, because that method uses it.
        barManagement = GetComponent<BarManagement>();
        freeVillagerText.text = freeVillager.ToString();
    }


    #endregion

    #region FreeVillageFunctions

    public int GetFreeVillagerNumber()
    {
        return freeVillager;
    }

    #endregion

    #region Soldier
    public int GetSoldierTask()
    {
        return soldierTask;
    }

    public void UpdateSoldierTask(int x)
    {
        if (x == 1)
        {
            // The upper bound of 4 keeps the indicator index within the five-element array, and
            // the pool check keeps freeVillager from going negative.
            if (soldierTask < 4 && freeVillager != 0)
            {
                freeVillager -= 1;
                soldierTask += 1;
                soldierIndicators[soldierTask].enabled = true;
            }

        }
        if (x == 0)
        {
            if (soldierTask > 0)
            {
                freeVillager += 1;
                soldierTask -= 1;
                soldierIndicators[soldierTask + 1].enabled = false;
            }

        }
        Debug.Log("Update Soldier.");
        // The label is refreshed even when the request changed nothing.
        freeVillagerText.text = freeVillager.ToString();

        // The war drift rate depends only on soldiers, so it is recomputed after every soldier
        // request.
        barManagement.UpdateWarLevel();
    }
    #endregion

    #region Bread
    public int GetBreadTask()
    {
        return breadTask;
    }

    public void UpdateBreadTask(int x)
    {
        if (x == 1)
        {
            if (breadTask < 4 && freeVillager != 0)
            {
                freeVillager -= 1;
                breadTask += 1;
                breadIndicators[breadTask].enabled = true;
            }

        }
        if (x == 0)
        {
            if (breadTask > 0)
            {
                freeVillager += 1;
                breadTask -= 1;
                breadIndicators[breadTask + 1].enabled = false;
            }

        }
        Debug.Log("Update Bread.");
        freeVillagerText.text = freeVillager.ToString();

    }
    #endregion

    #region Faith
    public int GetFaithTask()
    {
        return faithTask;
    }

    public void UpdateFaithTask(int x)
    {
        if (x == 1)
        {
            if (faithTask < 4 && freeVillager != 0)
            {
                freeVillager -= 1;
                faithTask += 1;
                faithIndicators[faithTask].enabled = true;
            }

        }
        if (x == 0)
        {
            if (faithTask > 0)
            {
                freeVillager += 1;
                faithTask -= 1;
                faithIndicators[faithTask + 1].enabled = false;
            }

        }
        Debug.Log("Update Faith.");
        freeVillagerText.text = freeVillager.ToString();

    }

    #endregion

    #region Crown
    public int GetCrownTask()
    {
        return crownTask;
    }

    public void UpdateCrownTask(int x)
    {
        if (x == 1)
        {
            if (crownTask < 4 && freeVillager != 0)
            {
                freeVillager -= 1;
                crownTask += 1;
                crownIndicators[crownTask].enabled = true;
            }

        }
        if (x == 0)
        {
            if (crownTask > 0)
            {
                freeVillager += 1;
                crownTask -= 1;
                crownIndicators[crownTask + 1].enabled = false;
            }

        }
        Debug.Log("Update Crown.");
        freeVillagerText.text = freeVillager.ToString();

    }

    #endregion



}
