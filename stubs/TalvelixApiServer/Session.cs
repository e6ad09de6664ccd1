// Stand-in for the market-data API server: a logged-in session, found by its cookie.
namespace TalvelixApiServer
{
    public class Session
    {
        public string Id;
        /// <summary>
        /// The user whose data the session sees (the emulated user when emulating).
        /// </summary>
        public UserAccount User;
        /// <summary>
        /// The user who logged in with a password.
        /// </summary>
        public UserAccount AuthenticatedUser;
        /// <summary>
        /// getData calls made in this session.
        /// </summary>
        public int QueryCount;
    }
}
