public class CATALOGUE_DEFINE
{
    /// <summary>The Resources folder of the pet pictures.</summary>
    public const string TEXTURE_PATH = "Textures/new/store/";
}
