/*
 * A drink station for one drink index makes a drink Dish on tap, or every frame while the
 * auto-drink buff is active. It holds at most one drink at a time. The drink clears it through
 * IDishServer.ClearDish when destroyed, so the station can make the next one.
 */
using UnityEngine;
using DG.Tweening;
using YATAI;

public class DrinkServer : MonoBehaviour, IDishServer, ITappableObject
{
    public GameObject drinkPos;
    int drinkIndex;
    Dish drink;
    bool selected = false;

    Vector3 originScale;

    public Dish GetDish()
    {
        return drink;
    }

    void Update()
    {
        // Checked every frame; MakeDrink does nothing while a drink is present.
        if (GET.COREGAME().buffEffectManager.CheckAutoDrink())
        {
            MakeDrink();
        }
    }

    public static DrinkServer Create(int _drinkIndex, Vector3 pos, int slotIndex)
    {
        string path = string.Format("Prefab/CoreGame/DrinkServer/DrinkServer{0:0000}", _drinkIndex);

        var go = Instantiate(Resources.Load(path)) as GameObject;
        go.transform.position = pos;
        var runTimeObject = go.GetComponent<DrinkServer>();

        runTimeObject.Initiate(_drinkIndex, slotIndex);

        return runTimeObject;
    }

    private void Initiate(int _drinkIndex, int slotIndex)
    {
        drinkIndex = _drinkIndex;

        var sr = gameObject.GetComponent<SpriteRenderer>();
        sr.sortingLayerName = "DrinkServer";
        // Slot 1 draws on top (2), slots 0 and 2 beneath it (1), any other slot at 0.
        if (slotIndex == 0 || slotIndex == 2)
        {
            sr.sortingOrder = 1;
        }
        else if (slotIndex == 1)
        {
            sr.sortingOrder = 2;
        }
        else
        {
            sr.sortingOrder = 0;
        }
        
        originScale = transform.localScale;
    }

    public void MakeDrink()
    {
        if(drink != null)
        {
            return;
        }

        drink = Dish.Create(drinkIndex, drinkPos.transform.position);
        drink.StartCooking(this);
    }

    public bool SetSelected(bool flag)
    {
        // Selection is refused while a drink sits on the server; deselecting always succeeds.
        if (flag && drink != null) return false;

        if (selected == flag) return true;

        selected = flag;
        var tgScale = selected ? originScale * 1.1f : originScale * 1.0f;
        gameObject.transform.localScale = tgScale;

        return true;
    }

    #region ITappableObject implementations
    bool ITappableObject.OnTapOver(Hand hand)
    {
        if (hand.GetState() != enHandState.TAP_CHECK) return false;

        return SetSelected(true);
    }

    void ITappableObject.OnTapExit()
    {
        SetSelected(false);
    }

    void ITappableObject.OnTappedUp()
    {
        SetSelected(false);

        // A tap while a drink is present only removes the highlight.
        if (drink != null) return;

        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        MakeDrink();
    }
    #endregion
    
    #region IDishServer implementations
    void IDishServer.ClearDish()
    {
        // Called from Dish.DestroyDish; it frees the slot for MakeDrink.
        drink = null;
    }

    GameObject IDishServer.GetDishPositionObject()
    {
        return drinkPos;
    }
    #endregion
}
