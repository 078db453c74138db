using UnityEngine;
using System.Collections.Generic;

// 웨이브 한 세트 플레이를 하는 변수가 담긴 데이터
public class WavePlayData
{
	public int timeBonus  = 0;
	public int scoreBonus = 0;
	public int addPlateNumber = 0;
	public int addTipBonus    = 0;
	public int addDishPrice = 0;
	public int addDrinkPrice = 0;
	public int addRankBonus = 0;
	public List<int> selectedOptionList = new List<int>();
}
