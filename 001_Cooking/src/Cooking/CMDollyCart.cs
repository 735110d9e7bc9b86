using Cinemachine;

namespace Cooking
{
    /// <summary>
    /// The kitchen's dolly cart: Cinemachine's cart, moved by setting m_Position.
    /// </summary>
    public class CMDollyCart : CinemachineDollyCart
    {
    }
}
