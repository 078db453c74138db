/*****
 * サウンドのインデックス
 * 値はSoundManagerの各AudioClipリストの位置なので、0から順にリストと同じ並びにすること
 ******/

// BGM (bgmList)
public enum BGMIndex
{
	Title,
	Normal,
	Game,
}

// UI SE再生時のBGMの扱い
public enum BGMMode
{
	KeepPlaying,		// そのまま流す
	Pause,
	PauseThenRestart,	// SEの長さだけ止めて再開
	Stop,				// 止める
}

// UI SE (uiSEList)
public enum UISEIndex
{
	Button,
	Stamp,
	FlyOut,
	Gacha,
	Order,
	Fanfare,
	StageClear,
	StageFailed,
}

// ゲームSE チャンネル1 (gameSE1List)
public enum GameSE1Index
{
	Bomb,
	Trash,
	Ouch,
	Bottle,
	Trick,
}

// ゲームSE チャンネル2 (gameSE2List)
public enum GameSE2Index
{
	Done,
}

// ゲームSE チャンネル3 (gameSE3List)
public enum GameSE3Index
{
	Coin,
}

// ゲームSE チャンネル4 (gameSE4List)
public enum GameSE4Index
{
	Catch,
}

// ループSE (loopSEList)
public enum LoopSEIndex
{
	Heartbeat,
}
