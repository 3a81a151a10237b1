// one hit waiting to be counted on a monster (Monsters.getHit and the spells queue them)
public class Damage
{
	public int dmg;
	public int color;
	public string enemyTag;

	public Damage(int dmg, int color, string enemyTag)
	{
		this.dmg = dmg;
		this.color = color;
		this.enemyTag = enemyTag;
	}
}
