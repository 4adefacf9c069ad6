/*
 * A shared integer Id base for entities, plus the credentials of a login request.
 */
namespace DORDEBEX_Model
{
    public class BaseEntity
    {
        public int Id { get; set; }
    }

    public class LoginInfo
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
