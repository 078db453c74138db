/*
 * Holds one wave's master data, copied from a JSON atom: its index, clear condition,
 * normal-customer ratio and trick list. TrickInfo serves as both the JSON element and the stored
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;

/*****
 * マスタデータのデータを定義
 *（※このクラスへの代入は必ずマスタデータ　クラスで行う）
 ******/

//個別のWaveのデータを保持

public class WaveTableData {
	#region カテゴリ名：メンバー変数
	int waveIndex;   //ウエーブの番号：コンストラクタでのみデータセット
	ClearCondition clearCondition = new ClearCondition();   //クリア条件：コンストラクタでのみデータセット
	int order1ratio; //通常客の割合
	List<TrickInfo> trickList = new List<TrickInfo>();
		//存在するトリック客の種類
	#endregion


	#region カテゴリ名：コンストラクタ
	//サブクラスで使うのでオーバーライド時にprivateだとバグるのでprotected
	protected WaveTableData() { }

	public WaveTableData(WaveTableJSONAtom jsonAtom) {
		waveIndex = jsonAtom.index;
		clearCondition.type = jsonAtom.clearcondition.type;
		// Copies the first three values; the source array must hold at least three.
		for (int i = 0; i < 3; i++)
			clearCondition.value[i] = jsonAtom.clearcondition.value[i];
		order1ratio = jsonAtom.order1ratio;
		// A null trick list leaves trickList empty instead of throwing.
		if (jsonAtom.tricklist != null)
		foreach (TrickInfo jsonTrickInfo in jsonAtom.tricklist)
		{
			// Each entry is rebuilt as a new TrickInfo, so later changes to the JSON atom don't
			// reach this list.
			TrickInfo trickInfo = new TrickInfo(jsonTrickInfo.index, jsonTrickInfo.ratio);
			trickList.Add(trickInfo);
		}
	}
	#endregion


	#region カテゴリ名：メソッド
    //ウエーブのインデックスを取得
	public int GetIndex()
	{
		return waveIndex;
	}

    //クリア条件を取得
	public ClearCondition GetClearCondition()
	{
		return clearCondition;
	}
	
	//通常旧客の割合を取得(全体の何％か。オーダー不要のトリック客の割合は西洋数から除外)
	public int GetOrder1Ratio()
	{
		return order1ratio;
	}

    //存在するトリック客を取得
	public List<TrickInfo> GetTrickList()
	{
		// Returns the live list, so a caller that modifies it changes this wave's data.
		return trickList;
	}
	#endregion
}

//トリック客の種類と出現率(WaveTableJSONAtom.tricklistの要素)
[System.Serializable]
public class TrickInfo
{
	public int index;	//トリックのインデックス(0はトリックなし)
	public int ratio;	//出現率(%)

	public TrickInfo() { }

	public TrickInfo(int _index, int _ratio)
	{
		index = _index;
		ratio = _ratio;
	}
}
