/*
 * Base class for tappable map spots: it holds the spot index, a state and the button, and plays
 * the button sound on tap; subclasses override SetState and OnTapped.
 */
using UnityEngine;
using UnityEngine.UI;



public class SpotIcon : MonoBehaviour
{
    protected int spotIndex;

    protected enSpotIconState curState;

    protected Button button;

    public SpotIcon() { }

    public int GetSpotIndex()
    {
        return this.spotIndex;
    }

    public enSpotIconState GetState()
    {
        return this.curState;
    }

    public virtual void SetState(enSpotIconState newState)
    {
        this.curState = newState;
    }

    public virtual void OnTapped()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button);
    }

}
