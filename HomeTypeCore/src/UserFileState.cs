/*
 * State of the plan file being edited (Database.userFileState); only its default is used.
 */
namespace HomeTypeCore
{
    public enum UserFileState
    {
        None = 0
    }
}
