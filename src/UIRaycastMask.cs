/*
 * Panel with no members of its own; its behaviour is whatever UIBase provides.
 */
using MS;

public class UIRaycastMask : UIBase
{
}
