/// <summary>
/// ステートの基底クラス
/// 派生クラスのコンストラクタで state に自分の種類を設定する
/// </summary>
public abstract class BaseState<T>
{
	protected T state;

	public T GetState()
	{
		return state;
	}

	public abstract void EnterState();
	public abstract void ExitState();
	public abstract void UpdateState();
}

/// <summary>
/// ステートマシン
/// 同じ種類のステートへの変更も新しいステートとして入り直す（例：食事中の追加配膳で EATING をやり直す）
/// </summary>
public class StateMachine<T>
{
	private BaseState<T> curState = null;

	/// <summary>
	/// 最初のステートを設定して入る
	/// </summary>
	public void SetInitState(BaseState<T> initState)
	{
		curState = initState;
		curState.EnterState();
	}

	/// <summary>
	/// 現在のステートを抜けて、新しいステートに入る
	/// </summary>
	public void ChangeState(BaseState<T> newState)
	{
		curState.ExitState();
		curState = newState;
		curState.EnterState();
	}

	/// <summary>
	/// 毎フレーム呼ぶ。最初のステートが設定されるまでは何もしない
	/// </summary>
	public void UpdateState()
	{
		if (curState != null)
			curState.UpdateState();
	}

	public BaseState<T> GetCurState()
	{
		return curState;
	}
}
