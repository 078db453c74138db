/*
 * Spawns a coin from a prefab that flies at a slowed time scale and can be caught with a tap while
 * the hand is gathering. A small state machine drives it. DoFire enters FLYING, and a qualifying
 * tap enters CATCHED, which awards a buff-derived score and moves straight on to DESTROY. DESTROY
 * plays a half-second spin, shrink and fade, then destroys the object. Create runs Initialize
 * first, because every state method uses the cached renderer and collider.
 */
using UnityEngine;
using DG.Tweening;
using YATAI;

public class BonusCoin : FlyingObject, ITappableObject {
	
	private SpriteRenderer	spriteRenderer;
	private Collider2D		collider2d;
	
	/// <summary>
	/// Starts at NONE, so the first FLYING request always passes the equality guard and runs its
	/// entry logic.
	/// </summary>
	private enBonusCoinState	curState			= enBonusCoinState.NONE;
	
	public static BonusCoin Create(Vector3 pos)
	{
		string path = string.Format("Prefab/CoreGame/BonusCoin/BonusCoin"); 
		
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(path));
		
		BonusCoin bonusCoin = obj.GetComponent<BonusCoin>();
		
		bonusCoin.gameObject.transform.position = pos;
		bonusCoin.Initialize();
		
		return bonusCoin;
	}
	
	private void Initialize()
	{
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		collider2d = this.gameObject.GetComponent<Collider2D>();		
		// timeScale is inherited rather than declared here; it is set to the 0.1 slow-scale
		// constant.
		timeScale = PlayDefine.BONUSCOIN_SLOW_SCALE;		
	}
	
	public void ChangeState(enBonusCoinState newState)
	{		
		// Repeated requests are ignored, so entering DESTROY twice cannot build a second tween
		// sequence.
		if(curState == newState)
			return;
			
		curState = newState;
		
		switch(curState)
		{
			case enBonusCoinState.FLYING:		CHangeStateFLYING();		break;
			case enBonusCoinState.CATCHED:		ChangeStateCATCHED();		break;
			case enBonusCoinState.DESTROY:		ChangeStateDESTROY();		break;
		}
	}

	/// <summary>
	/// Puts the coin back into a catchable look: the collider is on, the scale is 0.7 and the
	/// colour is opaque white. It also kills tweens left on the transform or renderer.
	/// </summary>
	public void CHangeStateFLYING()
	{
		collider2d.enabled = true;
		this.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		spriteRenderer.color = Color.white;
		DOTween.Kill(this.transform);
		DOTween.Kill(spriteRenderer);
	}
	
	public void ChangeStateCATCHED()
	{
		collider2d.enabled = false;		
		Stop();

		{
			// A score of zero or less gives no effect and no points, but the coin is still
			// destroyed below.
			int score = GET.COREGAME().buffEffectManager.GetCoinScoreBonus();

			if(score > 0)
			{
				CoinGetEffect.CreateEffect(this.transform.position, score);

				GET.COREGAME().AddScore(score);
			}
		}
		
		// The nested call overwrites curState, so CATCHED never remains the current state once
		// this returns.
		ChangeState(enBonusCoinState.DESTROY);
	}

	public void ChangeStateDESTROY()
	{
		collider2d.enabled = false;		
		Stop();
		
		spriteRenderer.color = Color.white;
		this.gameObject.transform.localScale = Vector3.one;
		// Existing transform tweens are killed before the sequence is built, so the new rotate and
		// scale tweens run alone.
		DOTween.Kill(this.gameObject.transform);
		
		Sequence seq = DOTween.Sequence ();
		// 3000 degrees with FastBeyond360 is about 8.3 full turns in 0.5 s. The scale and fade are
		// inserted at time 0 so they run in parallel, and the destroy callback fires after they
		// finish.
		seq.Append(this.gameObject.transform.DORotate(new Vector3(0f,0f,3000f),0.5f, RotateMode.FastBeyond360));
		seq.Insert(0f, this.gameObject.transform.DOScale(0f, 0.5f));
		seq.Insert(0f, spriteRenderer.DOFade(0f, 0.5f));
		seq.AppendCallback(()=>{
			Destroy(this.gameObject);
		});
	}
	
	/// <summary>
	/// 'new' hides the base method, so only calls made through a BonusCoin reference enter FLYING.
	/// The -999 defaults are passed to the base unchanged.
	/// </summary>
	public new void DoFire(float xForce = -999f, float yForce = -999f, float gravity = -999f)
	{
		ChangeState(enBonusCoinState.FLYING);
		
		base.DoFire(xForce, yForce, gravity);
	}
	
	/// <summary>
	/// A tap catches the coin only when four conditions hold: the hand is gathering, the hand is
	/// not blocked, the coin is flying and the coin is not immune. It returns true only on a catch.
	/// </summary>
	bool ITappableObject.OnTapOver(Hand hand)
	{
		if(GET.COREGAME().GetHand().GetState() != enHandState.GATHERING)
			return false;

		if(GET.COREGAME().GetHand().IsBlocked())
			return false;
		
		if(curState != enBonusCoinState.FLYING)
			return false;
		
		if(isImmune == true)
			return false;
		
		ChangeState(enBonusCoinState.CATCHED);
		
		return true;
	}
	
	void ITappableObject.OnTapExit()	{}
	
	void ITappableObject.OnTappedUp()	{}
}
