public class Constants
{
	public static int Selected_Level = 1;

	// The XP level the HUD has already shown.
	public static int level = PreferenceManager.getXP_LEVEL();

	public const string TANK3D_TAG_PLAYER = "Player";
	public const string TANK3D_TAG_ENEMY = "Enemy";

	public static bool retryWithPromoTank;
	public static bool hasPlayedWithPromo;
	public static bool isGameOver;
}
