// Stand-in for Unity Services Core: the marker interface of its service components.
namespace Unity.Services.Core.Internal
{
    public interface IServiceComponent { }
}
