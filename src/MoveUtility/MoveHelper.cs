/*
 * Mover contract: Update advances the move, and the properties report its location, direction and
 * completion.
 */
using System.Drawing;

namespace sample.MoveUtility
{
    interface MoveHelper
    {
        PointF	Location {get;}
        Angle	Direction {get;}
        bool	AllMoveDone {get;}
        void	Update();
    }
}
