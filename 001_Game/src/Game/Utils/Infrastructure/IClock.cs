/*
 * The game's clock: the server's time now, a server timestamp as a date, and the frame clock.
 */
using System;

namespace Game.Utils.Infrastructure
{
    public interface IClock
    {
        DateTime Now();

        DateTime GetDateTime(long milliseconds);

        float FixedTime();
    }
}
