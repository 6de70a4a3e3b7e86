/*
 * Declares one parameterless CheckPermission method whose implementers return a bool.
 */
namespace Jalnorio.Interfaces
{
    public interface ICheckFilePermission
    {
        bool CheckPermission();
    }
}
