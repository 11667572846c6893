// Stand-in for QFSW.QC.QuantumConsole (Quantum Console, an in-game developer console): an inert
// component. The game only injects it and destroys its GameObject; no console is shown or run.
using UnityEngine;

namespace QFSW.QC
{
    public class QuantumConsole : MonoBehaviour
    {
    }
}
