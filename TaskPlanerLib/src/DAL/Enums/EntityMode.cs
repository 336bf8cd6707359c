/*
 * Kind of pending change; TaskRepository.InternalCommit acts only on Create, Update and Delete.
 */
namespace TaskPlanerLib.DAL.Enums
{
    public enum EntityMode
    {
        Create = 0,
        Replace = 1,
        Update = 2,
        Delete = 3,
    }
}
