/*
 * Request handler for cheat commands that returns RequestHandlerHelper.Abort on every server error
 * and every connection error, in place of CommandHandler's own handling. Its constructor passes
 * true to the base constructor.
 */
using Game.Utils;
using Game.Utils.Http;

namespace Game.Api.Cheats
{
    public class CheatCommandHandler<T> : CommandHandler<T>
    {
        public CheatCommandHandler(Command<T> command) : base(command, true)
        {
        }

        public override AsyncResult<FlowDirective> HandleServerError(IHttpResponse response)
        {
            return RequestHandlerHelper.Abort();
        }

        public override AsyncResult<FlowDirective> HandleConnectionError(string error)
        {
            return RequestHandlerHelper.Abort();
        }
    }
}
