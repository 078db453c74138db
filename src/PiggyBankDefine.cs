/*
 * Holds the fixed number of piggy banks placed on the UI.
 */
using UnityEngine;

// UIに貼ってある貯金箱の数：5個を定義
public class PiggyBankDefine{
	public const int TOTAL_NUMBER                       = 5;                    // 個数 
}
