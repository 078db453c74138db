/// <summary>
/// Holds shop constants; RubyBuySlot reads the three RUBY_ arrays at a shared slot index to show
/// each pack.
/// </summary>
public class ShopMenuDefine
{
    public const int COIN_PER_RUBY = 1000;

    public static int[] RUBY_AMOUNT = { 10, 55, 120 };
    public static int[] RUBY_PRICE = { 100, 500, 1000 };
    public static int[] RUBY_BONUS = { 0, 10, 20 };
    public static int[] COIN_CHANGE = { 1000, -1000, 10000, -10000 };
    public static int[] COIN_BONUS = { 0, 10, 20 };
    public static int[] COIN_BONUS_LIMIT = { 0, 10000, 50000 };
}
