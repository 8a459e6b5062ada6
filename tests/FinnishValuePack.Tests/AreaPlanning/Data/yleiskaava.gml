<?xml version="1.0" encoding="UTF-8"?>
<!-- A general plan (yleiskaava 1.0.6) for the import: the plan area, usage areas (a hole; arcs in a PolygonPatch), a special
     area, special lines (a line string; a curve with an arc; a posList with no srsDimension, read as plane coordinates), point markings (a symbol, a text) and the delivery info. -->
<ykaava:Yleiskaava xmlns:ykaava="http://www.kuntatietopalvelu.fi/gml/yleiskaava" xmlns:gml="http://www.opengis.net/gml"
    xmlns:yht="http://www.kuntatietopalvelu.fi/gml/yhteiset" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
  <ykaava:toimituksenTiedottieto>
    <yht:Aineistotoimituksentiedot>
      <yht:aineistonlahettaja>Esimerkkikunta, kaavoitus</yht:aineistonlahettaja>
      <yht:toimitusPvm>2023-06-01</yht:toimitusPvm>
      <yht:kuntakoodi>091</yht:kuntakoodi>
    </yht:Aineistotoimituksentiedot>
  </ykaava:toimituksenTiedottieto>
  <gml:featureMembers>
    <ykaava:YleiskaavaAlue gml:id="YleiskaavaAlue-1">
      <ykaava:kaavatunnusYleinen>091-YK-7</ykaava:kaavatunnusYleinen>
      <ykaava:kaavatunnusKunta>YK7</ykaava:kaavatunnusKunta>
      <ykaava:nimi>Kylän osayleiskaava</ykaava:nimi>
      <ykaava:laatija>Kaavoittaja Oy</ykaava:laatija>
      <ykaava:hyvaksyja>Kunnanvaltuusto</ykaava:hyvaksyja>
      <ykaava:vireilletuloPvm>2021-03-01</ykaava:vireilletuloPvm>
      <ykaava:hyvaksymisPvm>2023-05-15</ykaava:hyvaksymisPvm>
      <ykaava:kunta>091</ykaava:kunta>
      <ykaava:kaavanVaihe>Hyväksytty</ykaava:kaavanVaihe>
      <ykaava:tyyppi>Kyläyleiskaava (MRL 44 §)</ykaava:tyyppi>
      <ykaava:sijainti>
        <gml:Polygon srsDimension="2">
          <gml:exterior><gml:LinearRing><gml:posList>385000 6672000 387000 6672000 387000 6673500 385000 6673500 385000 6672000</gml:posList></gml:LinearRing></gml:exterior>
        </gml:Polygon>
      </ykaava:sijainti>
    </ykaava:YleiskaavaAlue>
    <ykaava:Kayttotarkoitusalue gml:id="Kayttotarkoitusalue-1">
      <ykaava:kayttotarkoitus>Asuntoalue (A)</ykaava:kayttotarkoitus>
      <ykaava:sijainti>
        <gml:Polygon srsDimension="2">
          <gml:exterior><gml:LinearRing>
            <gml:pos>385100 6672100</gml:pos><gml:pos>385900 6672100</gml:pos><gml:pos>385900 6672900</gml:pos><gml:pos>385100 6672900</gml:pos><gml:pos>385100 6672100</gml:pos>
          </gml:LinearRing></gml:exterior>
          <gml:interior><gml:LinearRing><gml:posList>385400 6672400 385600 6672400 385600 6672600 385400 6672600 385400 6672400</gml:posList></gml:LinearRing></gml:interior>
        </gml:Polygon>
      </ykaava:sijainti>
    </ykaava:Kayttotarkoitusalue>
    <ykaava:Kayttotarkoitusalue gml:id="Kayttotarkoitusalue-2">
      <ykaava:kaavamerkinta>MT</ykaava:kaavamerkinta>
      <ykaava:kayttotarkoitus>Maa- ja metsätalousvaltainen alue (M)</ykaava:kayttotarkoitus>
      <ykaava:sijainti>
        <gml:PolyhedralSurface srsDimension="2"><gml:polygonPatches><gml:PolygonPatch>
          <gml:exterior><gml:Ring><gml:curveMember><gml:Curve><gml:segments>
            <gml:LineStringSegment><gml:posList>386000 6672100 386800 6672100 386800 6672900</gml:posList></gml:LineStringSegment>
            <gml:Arc><gml:posList>386800 6672900 386400 6673300 386000 6672900</gml:posList></gml:Arc>
            <gml:LineStringSegment><gml:posList>386000 6672900 386000 6672100</gml:posList></gml:LineStringSegment>
          </gml:segments></gml:Curve></gml:curveMember></gml:Ring></gml:exterior>
        </gml:PolygonPatch></gml:polygonPatches></gml:PolyhedralSurface>
      </ykaava:sijainti>
    </ykaava:Kayttotarkoitusalue>
    <ykaava:Erityisalue gml:id="Erityisalue-1">
      <ykaava:kaavamerkinta>SL</ykaava:kaavamerkinta>
      <ykaava:merkinta>Luonnonsuojelualue</ykaava:merkinta>
      <ykaava:sijainti>
        <gml:Polygon srsDimension="2">
          <gml:exterior><gml:LinearRing><gml:posList>385200 6673000 385800 6673000 385800 6673400 385200 6673400 385200 6673000</gml:posList></gml:LinearRing></gml:exterior>
        </gml:Polygon>
      </ykaava:sijainti>
    </ykaava:Erityisalue>
    <ykaava:Erityisviiva gml:id="Erityisviiva-1">
      <ykaava:kaavamerkinta>ul</ykaava:kaavamerkinta>
      <ykaava:merkinta>Ohjeellinen ulkoilureitti</ykaava:merkinta>
      <ykaava:sijainti>
        <gml:LineString srsDimension="2"><gml:posList>385000 6672950 385950 6672950 386500 6673450</gml:posList></gml:LineString>
      </ykaava:sijainti>
    </ykaava:Erityisviiva>
    <ykaava:Erityisviiva gml:id="Erityisviiva-2">
      <ykaava:kaavamerkinta>z</ykaava:kaavamerkinta>
      <ykaava:merkinta>Voimalinja</ykaava:merkinta>
      <ykaava:sijainti>
        <gml:Curve srsDimension="2"><gml:segments>
          <gml:LineStringSegment><gml:posList>385050 6672050 385600 6672050</gml:posList></gml:LineStringSegment>
          <gml:Arc><gml:posList>385600 6672050 385700 6671950 385800 6672050</gml:posList></gml:Arc>
          <gml:LineStringSegment><gml:posList>385800 6672050 386950 6672050</gml:posList></gml:LineStringSegment>
        </gml:segments></gml:Curve>
      </ykaava:sijainti>
    </ykaava:Erityisviiva>
    <ykaava:Erityisviiva gml:id="Erityisviiva-3">
      <ykaava:merkinta>Ohjeellinen ulkoilureitti</ykaava:merkinta>
      <ykaava:sijainti><gml:LineString><gml:posList>386100 6672200 386700 6672200</gml:posList></gml:LineString></ykaava:sijainti>
    </ykaava:Erityisviiva>
    <ykaava:Kohdemerkinta gml:id="Kohdemerkinta-1">
      <ykaava:kaavamerkinta>sm</ykaava:kaavamerkinta>
      <ykaava:merkinta>Muinaismuistokohde</ykaava:merkinta>
      <ykaava:sijainti><gml:Point srsDimension="2"><gml:pos>386200 6673200</gml:pos></gml:Point></ykaava:sijainti>
    </ykaava:Kohdemerkinta>
    <ykaava:Kohdemerkinta gml:id="Kohdemerkinta-2">
      <ykaava:kaavamerkinta>sr</ykaava:kaavamerkinta>
      <ykaava:merkinta>Suojeltava rakennus</ykaava:merkinta>
      <ykaava:sijainti><gml:Point srsDimension="2"><gml:pos>385300 6672300</gml:pos></gml:Point></ykaava:sijainti>
    </ykaava:Kohdemerkinta>
  </gml:featureMembers>
</ykaava:Yleiskaava>
