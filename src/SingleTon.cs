namespace Yishimu
{
    /// <summary>
    /// One instance of T for the whole game, made on first use. Lanvifen.SingleTon derives from
    /// this, so both names give the same instance.
    /// </summary>
    public class SingleTon<T> where T : class, new()
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
