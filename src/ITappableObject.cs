/// <summary>
/// 手(Hand)でタッチできるオブジェクトのインターフェース
/// </summary>
public interface ITappableObject
{
	/// <summary>
	/// 手がオブジェクトに重なった
	/// </summary>
	/// <param name="hand">タッチしている手</param>
	/// <returns>タッチ成功ならばtrue</returns>
	bool OnTapOver(Hand hand);

	/// <summary>
	/// 手がオブジェクトから離れた
	/// </summary>
	void OnTapExit();

	/// <summary>
	/// オブジェクトの上で指を離した
	/// </summary>
	void OnTappedUp();
}
