namespace ATV320ParametersManager
{
    /// <summary>
    /// The drive's parameters manager: while consistency is disabled, a value may leave its
    /// bounds, so that a whole configuration can be copied in before the bounds follow.
    /// </summary>
    public class ATV320ParametersManagerBrick : ParametersManager.Architecture.ParametersManagerBrick
    {
        public void DisableConsistency()
        {
            ConsistencyEnabled = false;
        }

        public void EnableConsistency()
        {
            ConsistencyEnabled = true;
        }
    }
}
