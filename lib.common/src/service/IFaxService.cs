/*
 * Contract for sending one fax document or a list of them.
 */
using System.Collections;
using System.Collections.Generic;
using info = lib.info;

namespace lib.service
{
    public interface IFaxService
    {
        void send(info.Fax a_doc);
        void sendFaxes(IList a_list);
    }
}
