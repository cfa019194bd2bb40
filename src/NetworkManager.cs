using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
}
