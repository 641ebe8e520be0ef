/// <summary>
/// Six colour names, each ending in "(Clone)" as Unity names instantiated copies, with a damage
/// value per colour. Color[i] pairs with Damage[i], and every damage is 10.
/// </summary>
public class COLOR_DEFINE {

    public static string[] Color = { BLUE, RED, GREEN, BLACK, WHITE, YELLOW };
    public static int[] Damage = { BLUE_DAMAGE, RED_DAMAGE, GREEN_DAMAGE, BLACK_DAMAGE, WHITE_DAMAGE, YELLOW_DAMAGE };
    public const string BLUE = "BLUE(Clone)";
    public const string RED = "RED(Clone)";
    public const string GREEN = "GREEN(Clone)";
    public const string BLACK = "BLACK(Clone)";
    public const string WHITE = "WHITE(Clone)";
    public const string YELLOW = "YELLOW(Clone)";

    public const int BLUE_DAMAGE = 10;
    public const int RED_DAMAGE = 10;
    public const int GREEN_DAMAGE = 10;
    public const int BLACK_DAMAGE = 10;
    public const int WHITE_DAMAGE = 10;
    public const int YELLOW_DAMAGE = 10;
}
