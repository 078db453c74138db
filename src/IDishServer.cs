using UnityEngine;

/// <summary>
/// 料理を載せる場所（調理台、ドリンクサーバー）のインターフェース
/// </summary>
public interface IDishServer
{
	/// <summary>
	/// 載っている料理の参照を外し、次の料理を受け付けられるようにする
	/// </summary>
	void ClearDish();

	/// <summary>
	/// 料理を置く位置のオブジェクト（料理が戻る先）
	/// </summary>
	GameObject GetDishPositionObject();
}
