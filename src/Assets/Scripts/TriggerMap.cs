/*
 * Groups game objects under shared keys. Each Trigger holds one trigger object and a list of
 * linked objects. TriggerMap finds an entry by id or by type and creates it on first use, so
 * objects added in any order end up in the same entry.
 */
using UnityEngine;

using System.Collections.Generic;

namespace Assets.Scripts
{
	public class Trigger
	{
		public int id;
		GameObject trigger;
		/// <summary>
		/// The value -1 marks an entry that was created by id rather than by type.
		/// </summary>
		public int type =-1;
		List<GameObject> linkedObjects = new List<GameObject>();

		public Trigger()
		{
		}

		public Trigger(int id)
		{
			this.id = id;
		}

		public Trigger(int id, int type)
		{
			this.id = id;
			this.type = type;
		}

		public Trigger(GameObject obj , int id)
		{
			trigger = obj;
			this.id = id;
		}
		
		public void add(GameObject obj)
		{
			linkedObjects.Add(obj);
		}

		public void addtrigger(GameObject obj)
		{
			this.trigger = obj;
		}

		public List<GameObject> getList()
		{
			return linkedObjects;
		}
		
	}

	public class TriggerMap 
	{
		List<Trigger> triggermap = new List<Trigger>();

		public TriggerMap()
		{
		}

		/// <summary>
		/// List.Find returns the first match, or null when there is none.
		/// </summary>
		public Trigger getTrigger(int id)
		{
			return triggermap.Find(o => o.id == id);
		}

		public Trigger getTriggerbyType(int type)
		{
			return triggermap.Find(o => o.type == type);
		}

		/// <summary>
		/// Example: add(door,5,false) creates entry 5 and links door. A later add(lever,5,true)
		/// stores lever as that entry's trigger. A second trigger call for id 5 replaces the stored
		/// trigger object.
		/// </summary>
		public void add(GameObject obj, int trigger_id, bool isTrigger)
		{
			Trigger trigger = triggermap.Find( o => o.id == trigger_id );

			if(isTrigger)
			{
				if(trigger == null)
				{
					triggermap.Add(new Trigger(obj, trigger_id));
				}
				else
				{
					trigger.addtrigger(obj);
				}

			}
			else
			{
				if(trigger != null)
				{
					trigger.add(obj);
				}
				else
				{
					trigger = new Trigger(trigger_id);

					trigger.add(obj);

					triggermap.Add(trigger);
				}
			}

		}

		/// <summary>
		/// This overload keys on type instead of id. Entries it creates get id -1, so all of them
		/// would match getTrigger(-1).
		/// </summary>
		public void add(GameObject obj, int trigger_id, int trigger_type, bool isTrigger)
		{
			Trigger trigger = triggermap.Find( o => o.type == trigger_type );
			
			if(isTrigger)
			{
				if(trigger == null)
				{
					triggermap.Add(new Trigger(obj, -1) { type = trigger_type });
				}
				else
				{
					trigger.addtrigger(obj);
				}
				
			}
			else
			{
				if(trigger != null)
				{
					trigger.add(obj);
				}
				else
				{
					trigger = new Trigger(-1,trigger_type);
					
					trigger.add(obj);
					
					triggermap.Add(trigger);
				}
			}
			
		}

		/// <summary>
		/// Clear empties the map but leaves the Trigger objects themselves untouched.
		/// </summary>
		public void Clear()
		{
			triggermap.Clear();
		}
	}
}
