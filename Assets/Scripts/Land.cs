/// <summary>
/// A board tile of one land type. Its level sets the buff it gives to adjacent creatures of the same
/// land type.
/// </summary>
public class Land : Tile
{
    public enum LandType
    {
        Mountain,
        Forest,
        Lake
    }

    public LandType landType;
    public int level;

    public int GetBuffAmount()
    {
        switch (level)
        {
            case 1:
                return GameManager.GetLandBuffAmountLevelOne();
            case 2:
                return GameManager.GetLandBuffAmountLevelTwo();
            case 3:
                return GameManager.GetLandBuffAmountLevelThree();
            default:
                return 0;
        }
    }
}
