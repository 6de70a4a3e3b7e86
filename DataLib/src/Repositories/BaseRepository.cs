/*
 * Internal class that declares no members.
 */
namespace DataLib.Repositories
{
    class BaseRepository
    {
    }
}
