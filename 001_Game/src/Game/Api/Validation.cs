/*
 * Whether a command may run on the local model, and why not.
 */
namespace Game.Api
{
    public enum RejectCause
    {
        None,
        NotAllowed,
        InvalidState,
        Locked,
        ItemNotFound,
        CantAfford
    }

    public class Validation
    {
        public static readonly Validation Ok = new Validation(RejectCause.None);

        public Validation(RejectCause cause)
        {
            Cause = cause;
        }

        public RejectCause Cause { get; private set; }

        public bool Success
        {
            get { return Cause == RejectCause.None; }
        }
    }
}
