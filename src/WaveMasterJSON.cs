/*
 * Serializable shapes for wave master data: the table wraps per-wave atoms holding the index,
 * clear condition, normal-customer ratio and trick entries, which the WaveTableData constructor
 * copies.
 */
using UnityEngine;
using System.Collections.Generic;

/*****
 * マスターデータのJSONフォーマットを定義
 * 本クラスはエディトにてJSON⇔CS⇔バイナリの変換に使用される
 * 内包しているクラスのフィールドのクラスはWaveTableData.csに定義すること。
 ******/

//Waveマスターデータを定義
//Waveテーブルとして各Waveの単位でのフォーマットを記述
[System.Serializable]
public class WaveTableJSONAtom
{
    public int index;   //ウエーブの番号
    public ClearCondition clearcondition;//クリア条件
    public int order1ratio; //通常客の割合
    public TrickInfo[] tricklist;    //存在するトリック客の種類
}

//Waveテーブル
[System.Serializable]
public class WaveTableJSON {
	public List<WaveTableJSONAtom> wavedata;
}
