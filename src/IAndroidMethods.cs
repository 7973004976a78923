/*
 * Hook that lets shared code close the app; the host registers an implementation with
 * DependencyService.
 */
namespace ELROLIN
{
    public interface IAndroidMethods
    {
        void CloseApp();
    }
}
