/*****
 * ゲーム全体で使う列挙型
 * テーブル(JSON)の値は数値で読まれるので、番号を変える時はテーブルも合わせること
 ******/

#region 言語
// テキストテーブルの列の並び (TextTableData.langField) と同じ。値が配列の位置になる
public enum enLanguageType
{
	/// <summary>
	/// EN reads column 0 and RU column 8, so the text table needs nine language columns in this
	/// order.
	/// </summary>
	EN = 0,
	JA = 1,
	KO = 2,
	ZH_CHS = 3,
	ZH_CHT = 4,
	PT = 5,
	ES = 6,
	AR_XA = 7,
	RU = 8,
}
#endregion

#region シーン・ステート
public enum enPlayMode
{
	/// <summary>
	/// STAGE is the only member, and so also the default value 0.
	/// </summary>
	STAGE,
}

public enum enStagePlayState
{
	START,
	PLAY,
	RESULT,
}

public enum enGuestState
{
	/// <summary>
	/// There is no NONE here, so APPEAR is 0 and is also the default a new field gets.
	/// </summary>
	APPEAR,
	WAITING,
	EATING,
	EXIT,
}

// ChangeState は同じステートを無視するので、最初のステートが 0 にならないよう NONE を置く
public enum enHandState
{
	NONE = 0,
	NO_USE,
	TAP_CHECK,
	GATHERING,
	GRAP_DISH,
	STUN,
}

public enum enDishState
{
	/// <summary>
	/// As with the hand states, NONE at 0 lets the first real state differ from a field's default.
	/// </summary>
	NONE = 0,
	GATHERING,
	COOKING,
	READY,
	CATCHED,
	MOVE,
	AUTOSERVING,
	DESTROY,
}

public enum enIngredientState
{
	NONE = 0,
	FLYING,
	CATCHED,
	MOVE,
	DESTROY,
}

public enum enTrickState
{
	NONE = 0,
	FLYING,
	DESTROY,
}

public enum enBonusCoinState
{
	NONE = 0,
	FLYING,
	CATCHED,
	DESTROY,
}

public enum enOrderMenuState
{
	NONE = 0,
	ORDERED,
	COMMING,
	READY,
	SERVED,
}

public enum enEggMenuState
{
	NONE = 0,
	NORMAL,
	RESULT,
	NOMORECHEF,
}

public enum enSpotIconState
{
	DISABLE = 0,		// GateIcon00
	SELECTABLE = 1,		// GateIcon01
	CLEARED = 2,		// GateIcon02
}
#endregion

#region キャラクター
// ChefAniName の配列の位置。CURRENT は今の向きのままにする指定で、配列には使わない
public enum enChefDir
{
	LEFT = 0,
	RIGHT = 1,
	CURRENT = 2,
}

// GuestAniName の配列の位置
public enum enGuestDir
{
	LEFT = 0,
	RIGHT = 1,
}

// 客の退店理由。0(NONE)は料理を受け取らずに帰った客
public enum enGuestServedState
{
	NONE = 0,
	SERVED,
	FORCEOUT,
}

public enum enChefType
{
	NORMAL = 0,
	PREMIUM = 1,		// プレミアムパッケージでのみ手に入る
}

// 料理長のインデックス
public enum enChef
{
	ANKO = 1,			// 最初の料理長
}

// スキルの種類 (キー ChefSkillType{0:000})
public enum enChefSkillType
{
}

// スキルの機能 (キー ChefSkillFuncType{0:000})
public enum enChefSkillFunctionType
{
	/// <summary>
	/// Each function reads its target from ChefSkillFunction.value1 and its amount from value2, as
	/// that class describes.
	/// </summary>
	AC_REDUCE_COOKINGTIME = 1,			// 調理時間短縮
	AC_ADD_EXTRASCORE_ALL = 2,			// 売上アップ
	AC_ADD_EXTRATIP = 3,				// チップアップ
	AC_SLOW_TIMEFLOW = 4,				// 時間の流れを遅く
	AC_AUTOCOOK_DRINK = 5,				// ドリンク自動調理
	AC_AUTO_SERVICE = 6,				// 自動配膳
	PS_THROW_COIN = 7,					// ボーナスコインが飛んでくる
	PS_GETBONUS_RECYCLEBIN = 8,			// ゴミ箱ボーナス
	PS_ADD_PLAYTIME_FROMRANK = 9,		// ランクで時間追加
	PS_GETBONUS_GRABINGREDIENT = 10,	// 指定食材の取得ボーナス
	PS_GETBONUS_GRABTRICK = 11,			// 指定トリックの取得ボーナス
	PS_CHANGEPRICE_FROMINGREDIENT = 12,	// 指定食材で値段変更
}
#endregion

#region 料理
// PlayDefine.RANK_BONUS と CookRank{0:00} の位置
public enum enCookRank
{
	/// <summary>
	/// UNDEFINED holds position 0, so PERFECT (3) formats as CookRank03 and reads RANK_BONUS[3].
	/// </summary>
	UNDEFINED = 0,
	GOOD = 1,
	GREAT = 2,
	PERFECT = 3,
}

// 0 はスキルの対象で「全メニュー」を表すので使わない
public enum enMenuType
{
	/// <summary>
	/// Only DISH gets the all-dish reduction in MenuTableData.GetFinalCookTime, and drink rows
	/// leave ingredientlist empty.
	/// </summary>
	DISH = 1,
	DRINK = 2,
}

public enum enDishEffectType
{
	STEAM = 1,
	WARM = 2,
	COLD = 3,
}
#endregion

#region ステージ・スポット
public enum enSpotType
{
	STAGE = 1,
	GATE = 2,
}

// スポットのインデックス
public enum enSpot
{
	RESTAURANT = 1,		// 最初に開いているステージ
	VIP = 100,			// 最後のステージ
}

// クリア条件 (キー ClearType{0:00})
public enum enClearCondiionType
{
	/// <summary>
	/// The key pads to two digits: GUEST_CLEAR (4) gives ClearType04.
	/// </summary>
	SCORE = 1,
	GREAT_RANK = 2,
	PERFECT_RANK = 3,
	GUEST_CLEAR = 4,
}

public enum enTrickType
{
	OBJECT = 1,			// 客がトリックを投げる
	POSTPROCESSING = 2,	// 飛んでいる食材に効果をかける
}

public enum enPlayOptionType
{
	ADD_MENU = 1,
	ADD_DRINK = 2,
}
#endregion

#region プレイアイテム
// 値-1 が CoreGame.playItemShowPos の位置になるので 1 から
public enum enPlayItemFunctionType
{
	/// <summary>
	/// ADD_PLAY_TIME (1) uses playItemShowPos[0], and PROTECT_FROM_TRICK (3) uses
	/// playItemShowPos[2].
	/// </summary>
	ADD_PLAY_TIME = 1,
	ADD_SCORE = 2,
	PROTECT_FROM_TRICK = 3,
}

public enum enPlayItemUseFlag
{
	/// <summary>
	/// DISABLE is 0, the default when no flag has been set.
	/// </summary>
	DISABLE = 0,
	ENABLE = 1,
	FREE = 2,
}
#endregion

#region ミッション
// キー MissionType{0:00}
public enum enMissionType
{
	/// <summary>
	/// DISH_RANK gives MissionType02; it, MAKE_DISH and MAKE_DRINK read a qualifier from the
	/// mission row's missionvalue.
	/// </summary>
	SCORE = 1,
	DISH_RANK = 2,
	GUEST_CLEAR = 3,
	TIP = 4,
	MAKE_DISH = 5,
	MAKE_DRINK = 6,
}
#endregion

#region アップグレード
// 値は upgradelist の type (スロット背景 Slot{0:00} の番号)
public enum enUpgradeType
{
}

public enum enUpgradeFunctionType
{
	REDUCE_MENU_COOKING_TIME = 1,
	ADD_COOKINGPLATE_NUM = 2,
	INCREASE_GUEST_WAITING_TIME = 3,
	INCREASE_GUEST_TIP = 4,
	INCREASE_TOUCH_TIME = 5,
	INCREASE_MENU_PRICE = 6,
	REDUCE_DRINK_MAKING_TIME = 7,
}

// アップグレードのインデックス
public enum enUpgradeIndex
{
	IMPROVE_STOVE = 1,
	IMPROVE_COUNTER = 2,
	IMPROVE_CHAIR = 3,
	IMPROVE_FLOOR = 4,
}

public enum enLevelUpgrade
{
	/// <summary>
	/// Tied to the constant, so the maximum level can only change in UpgradeDefines.
	/// </summary>
	MAX_LEVEL = UpgradeDefines.UPGRADE_LEVEL_MAX,
}
#endregion

#region チュートリアル
// チュートリアルのステップ番号
public enum enTutorialStep
{
	/// <summary>
	/// The named steps are 1, 5 and 10; the numbers between them have no member here.
	/// </summary>
	CHEF = 1,
	UPGRADE = 5,
	RUBY_SHOP = 10,
}

public enum enTutorialBalloonPos
{
	TOP,
	MIDDLE,
	BOTTOM,
}

public enum enTutorialBalloonSize
{
	SMALL,
	LARGE,
}

public enum enTutorialNarratorPos
{
}
#endregion

#region メニュー
public enum enShopMenuState
{
	RUBYBUY,
	COINBUY,
}

public enum enSliderType
{
	BGM,
	SE,
}
#endregion

#region 広告・課金・ログ
public enum enAdsUnit
{
	/// <summary>
	/// NONE is 0, the default when no ad unit is chosen.
	/// </summary>
	NONE = 0,
	EGGPOPUP,
	COINPOPUP,
	EGGBOX,
	COINBOX,
}

// 資源不足ポップアップを開いた場所
public enum enLackPopupEntrance
{
	/// <summary>
	/// UNKNOWN is 0, and so it is the default for an entrance that was never set.
	/// </summary>
	UNKNOWN = 0,
	EGGMENU,
	EGGDISPLAY,
	PLAYITEM,
	UPGRADE,
	GATE,
	COINDISPLAY,
}

// 宝探しネコの広告の種類。0 は広告なし
public enum enCatAdType
{
	NONE = 0,
	AD_EGG = 1,
	AD_COIN = 2,
}

public enum enIAPGoodsType
{
	/// <summary>
	/// PREMIUM_PACKAGE takes 0, which puts RUBY_10, RUBY_55 and RUBY_120 at 1, 2 and 3.
	/// </summary>
	PREMIUM_PACKAGE,
	// ルビー: one per ShopMenu slot, in slot order
	RUBY_10,
	RUBY_55,
	RUBY_120,
}

// 読み込み時間の計測対象
public enum enCheckTimeTarget
{
	PMANGPLUS_LOGIN,
	GAMESERVER_DATALOAD,
}

public enum enMoreGameTarget
{
	RECOMMEND_BUTTON,
	MOVIE,
	DOWNLOAD,
	EVSAVO_STORE,
}

// コンテンツに必要なリソースの種類
public enum enMoreGameDataType
{
}
#endregion
